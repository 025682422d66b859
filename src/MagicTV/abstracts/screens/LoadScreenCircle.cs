/*
 * Load screen that drives the regular download-progress window and turns that window's cancel
 * click into a load-cancel event. prepare reports readiness at once. hide and HideNow both close
 * the window and log at error level; HideNow also clears the timer id held in _timeoutToHide.
 */
using System;

using UnityEngine;

using MagicTV.globals;

namespace MagicTV.abstracts.screens{
	public class LoadScreenCircle : LoadScreenAbstract{
		protected Perspective _currentPerspective;

		public static LoadScreenCircle Instance;
		
		private int _timeoutToHide;

		public LoadScreenCircle(){
			Instance = this;
		}	

		public override void prepare(){

			RaiseComponentIsReady();

		}

		void Start(){
			// Each Start adds one handler, so cancel is raised once per click per started
			// instance.
			WindowControlListScript.Instance.WindowDownloadProgress.onClickCancelDownload += RaiseLoadCanceled;
		}
		public override void setMessage(string message){
		}
		public override void setPercentLoaded(float total){
			WindowControlListScript.Instance.WindowDownloadProgress.Progress = total;
		}
		public override void hide(){
			Debug.LogError("HIDE " + gameObject.name);
			WindowControlListScript.Instance.WindowDownloadProgress.Hide();
		}
		/// <summary>
		/// Unlike hide, this also clears the EasyTimer interval before closing the window.
		/// </summary>
		public override void HideNow(){
			Debug.LogError("HIDE NOW " + gameObject.name);
			ARM.utils.cron.EasyTimer.ClearInterval(_timeoutToHide);
			WindowControlListScript.Instance.WindowDownloadProgress.Hide();
		}
		public override void show(){
			WindowControlListScript.Instance.WindowDownloadProgress.Show();
		}
	}
}
