/*
 * Splash load screen that writes load progress into both download-progress windows and turns the
 * download window's cancel click into a load-cancel event. prepare reports readiness at once. hide
 * closes the waiting-list window, not the progress windows.
 */
using System;

using UnityEngine;

using MagicTV.globals;

namespace MagicTV.abstracts.screens{
	public class InitialSplashScreen : LoadScreenAbstract{
		protected Perspective _currentPerspective;

		public static InitialSplashScreen Instance;
		private int _timeoutToHide;

		public InitialSplashScreen(){
			// The static Instance always points at the most recently constructed object.
			Instance = this;
		}	

		public override void prepare(){
			RaiseComponentIsReady();
		}

		void Start(){
			// Each Start adds one more handler, so a second Start on the same object would raise
			// cancel twice per click.
			WindowControlListScript.Instance.WindowDownloadProgress.onClickCancelDownload += RaiseLoadCanceled;
		}
		private void onStateChange(StateMachine state){
			if(state == StateMachine.OPEN){
			}
		}
		public override void setMessage(string message){
		}
		public override void setPercentLoaded(float total){
			// total goes unchanged to both windows.
			WindowControlListScript.Instance.WindowDownloadProgress.Progress = total;
			WindowControlListScript.Instance.WindowSplashDownloadProgress.Progress = total;
		}


		public override void hide(){
			WindowControlListScript.Instance.WindowMelneRaListWaiting.Hide();
		}

		public override void HideNow(){
			ARM.utils.cron.EasyTimer.ClearInterval(_timeoutToHide);
		}
		public override void show(){
		}
	}
}
