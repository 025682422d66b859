/*
 * Connects global screen events to the window list and makes this loader's readiness wait for its
 * load and menu screens. prepare subscribes the PIN, close-button and close-window handlers, then
 * groups the two screens. Once the group is ready, initInternalComponentListeners routes the
 * menu's reset, clear-cache and print-screen requests to the device and screen events. Only after
 * that does it raise readiness. The getters hand the screens to callers.
 */
using UnityEngine;
using ARM.animation;
using ARM.utils.request;

using MagicTV.abstracts.screens;
using MagicTV.globals;
using MagicTV.globals.events;

using ARM.components;
using ARM.abstracts.components;

namespace MagicTV.gui
{
	public class GUILoader: MagicTV.abstracts.GUILoaderAbstract
	{
	
		public LoadScreenAbstract _loadScreen;
		public InitialSplashScreen _initialSplashScreen;
		public MenuScreenAbstract _menuScreen;

		private GroupComponentsManager group;

		public GUILoader(){
		}

		public override void prepare ()
		{

			// Each PIN sent through screen events is shown in the about window.
			ScreenEvents.GetInstance().AddSetPINEventHandler (setGUIPin);
			AppRootEvents.GetInstance().GetScreen().onRaiseShowCloseButton += showButtonClose;
			AppRootEvents.GetInstance().GetScreen().onRaiseHideCloseButton += hideButtonClose;

			if(WindowControlListScript.Instance != null){
				// Hiding the close window stops the running presentation; it is skipped when no
				// window list exists yet.
				WindowControlListScript.Instance.WindowScreenClose.onHide += StopPresentation;
			}

			// The initial splash screen is not in the group, so its readiness does not delay this
			// loader.
			group = new GroupComponentsManager ();
			group.SetComponents (new GeneralComponentsAbstract[]{
				_loadScreen, 
				_menuScreen
			});


			// When every grouped screen is already ready, the menu handlers are added and readiness
			// raised at once, and the group's prepare is skipped.
			if (group.isComponentIsReady ()) {
				initInternalComponentListeners();
				return;
			}


			// The handler is attached before prepare so readiness raised from inside prepare still
			// reaches it.
			group.AddCompoentIsReadyEventHandler (initInternalComponentListeners);
			group.prepare ();

		}

		void setGUIPin (string pin)
		{
			// Requires WindowControlListScript.Instance to be set; unlike the close-button
			// handlers there is no null check.
			WindowControlListScript.Instance.WindowAbout.SetPINText (pin);
		}

		void initInternalComponentListeners ()
		{

			// Removed first so a later readiness event from the group cannot subscribe the menu
			// handlers a second time.
			group.RemoveCompoentIsReadyEventHandler (initInternalComponentListeners);
			
			_menuScreen.onResetCalled += ResetMagicTV;
			_menuScreen.onClearCacheCalled += ClearMagicTVCache;
			_menuScreen.onPrintScreenCalled += MagicTV.globals.events.AppRootEvents.GetInstance().GetScreen().RaisePrintScreenCalled;

			RaiseComponentIsReady ();
		}


		private void StopPresentation(){
			MagicTV.globals.events.AppRootEvents.GetInstance().RaiseStopPresentation ();
		}

		private void showButtonClose(){
			if(WindowControlListScript.Instance != null)
				WindowControlListScript.Instance.WindowScreenClose.Show();
		}
		private void hideButtonClose(){

			if(WindowControlListScript.Instance != null)
				WindowControlListScript.Instance.WindowScreenClose.Hide();
		}

		void ResetMagicTV ()
		{
			AppRootEvents.GetInstance ().GetDevice ().RaiseResetClicked ();
		}

		void ClearMagicTVCache ()
		{
			Debug.LogWarning ("GUI Chamando Clear MagicTV....");
			AppRootEvents.GetInstance ().GetDevice ().RaiseWantToClearCache ();
		}

		public override LoadScreenAbstract getLoadScreen(){
			return _loadScreen;
		}
		
		public override LoadScreenAbstract getInitialSplashScreen(){
			return _initialSplashScreen;
		}
		public override MenuScreenAbstract getMenuScreen(){
			return _menuScreen;
		}	

	}
}
