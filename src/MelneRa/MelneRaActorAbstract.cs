using MagicTV.abstracts;
using MagicTV.vo;
using MagicTV.utils;

namespace MelneRa
{
	/// <summary>
	/// A presentation that plays: on run it shows and (PlayOnRun) plays; on stop it rewinds
	/// (ResetOnStop) or pauses, and hides (HideOnStop). The three flags are true unless the bundle's
	/// metadata says "False"; loop is false unless it says "True".
	/// </summary>
	public abstract class MelneRaActorAbstract : MelneRaAbstract
	{
		public static bool centerExit;

		protected bool _loop;
		protected bool _playOnRun = true;
		protected bool _resetOnStop = true;
		protected bool _hideOnStop = true;

		public abstract void Play();

		public abstract void Pause();

		public abstract void RewindAndPause();

		public abstract void RewindAndPlay();

		public abstract void Hide();

		public abstract void Show();

		public abstract void CustomAction(string action);

		protected void ActorRun()
		{
			Show();
			if(_playOnRun)
				Play();
		}

		protected void ActorStop()
		{
			if(_resetOnStop)
				RewindAndPause();
			else
				Pause();

			if(_hideOnStop)
				Hide();
		}

		protected void applyActorConfig(BundleVO bundle)
		{
			if(bundle == null || bundle.metadata == null)
				return;

			_playOnRun = readFlag("PlayOnRun", bundle, true);
			_resetOnStop = readFlag("ResetOnStop", bundle, true);
			_hideOnStop = readFlag("HideOnStop", bundle, true);
			_loop = readFlag("loop", bundle, false);
		}

		private bool readFlag(string key, BundleVO bundle, bool defaultValue)
		{
			bool value;
			if(bool.TryParse(BundleHelper.GetMetadataSingleValueByKey(key, bundle.metadata), out value))
				return value;
			return defaultValue;
		}
	}
}
