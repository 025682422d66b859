using ARM.animation;

namespace MagicTV.abstracts
{
	/// <summary>
	/// Plays and stops the presentations of a recognised target, by its name.
	/// </summary>
	public abstract class MelneRaManagerAbstract : GenericStartableComponentControllAbstract
	{
		public abstract void Play(string appName);

		public abstract void Stop(string appName);
	}
}
