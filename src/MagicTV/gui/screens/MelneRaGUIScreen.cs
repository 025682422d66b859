/*
 * Connects the melnera window's buttons to the global events. In prepare, screenshot completion
 * and back clicks go to screen events. Update clicks raise a content update, and its completion
 * calls UpdateDone on the window. Clear-cache and reset clicks raise this menu's own events, which
 * GUILoader routes on. Window subscriptions are skipped when the window list is absent. The
 * content-update handler is added in either case.
 */
using UnityEngine;

using MagicTV.abstracts.screens;
using MagicTV.globals;
using MagicTV.globals.events;

namespace MagicTV.gui.screens
{
	/// <summary>
	/// Menu screen that forwards the melnera window's button events to the global screen and content
	/// events.
	/// </summary>
	public class MelneRaGUIScreen : MenuScreenAbstract{

		public MelneRaGUIScreen(){
			
		}
		
		public override void prepare(){
			//control button events
			if(WindowControlListScript.Instance != null)
				WindowControlListScript.Instance.WindowMelneRaGUI.onScreenShotComplete += AppRootEvents.GetInstance().GetScreen().RaisePrintScreenCompleted;
			if(WindowControlListScript.Instance != null)
				WindowControlListScript.Instance.WindowMelneRaGUI.onClickBack 		  += AppRootEvents.GetInstance().GetScreen().RaiseGoBackCalled;
			if(WindowControlListScript.Instance != null)
				WindowControlListScript.Instance.WindowMelneRaGUI.onUpdateClick		  += UpdateMagicTVContent;

			// Subscribed unconditionally, but UpdateComplete reaches the window list without a
			// null check.
			ContentEvents.GetInstance().onUpdateComplete += UpdateComplete;

			if(WindowControlListScript.Instance != null)
				WindowControlListScript.Instance.WindowMelneRaGUI.onClickClearCache += RaiseClearCacheCalled;
			if(WindowControlListScript.Instance != null)
				WindowControlListScript.Instance.WindowMelneRaGUI.onClickReset += RaiseResetCalled;

			// Readiness is raised even when no window subscriptions were made.
			RaiseComponentIsReady();
		}

		

		private void UpdateMagicTVContent(){
			ContentEvents.GetInstance().RaiseUpdate();
		}

		private void UpdateComplete(){
			WindowControlListScript.Instance.WindowMelneRaGUI.UpdateDone();
		}

		public override void hide() {
			// hide and show require the window list to exist.
			WindowControlListScript.Instance.WindowMelneRaGUI.Hide();
		}
		public override void show() {
			WindowControlListScript.Instance.WindowMelneRaGUI.Show();
		}

	}
}
