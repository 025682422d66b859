using ARM.abstracts.components;
using MagicTV.abstracts.screens;

namespace MagicTV.abstracts
{
	/// <summary>
	/// Gives access to the interface's load, initial splash and menu screens.
	/// </summary>
	public abstract class GUILoaderAbstract : GeneralComponentsAbstract
	{
		public abstract LoadScreenAbstract getLoadScreen();

		public abstract LoadScreenAbstract getInitialSplashScreen();

		public abstract MenuScreenAbstract getMenuScreen();
	}
}
