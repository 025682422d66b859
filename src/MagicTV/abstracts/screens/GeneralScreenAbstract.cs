using ARM.abstracts.components;

namespace MagicTV.abstracts.screens
{
	/// <summary>
	/// A screen of the app's interface, shown and hidden on request.
	/// </summary>
	public abstract class GeneralScreenAbstract : GeneralComponentsAbstract
	{
		public abstract void show();

		public abstract void hide();
	}
}
