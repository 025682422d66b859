/*
 * Load screen that drives only the splash download-progress window: show, hide and the load
 * percentage all go to it, and prepare reports readiness at once. It subscribes to no cancel
 * event.
 */
using System;
using UnityEngine;


using MagicTV.globals;

namespace MagicTV.abstracts.screens{
	public class LoadScreenBar : LoadScreenAbstract{
		protected Perspective _currentPerspective;

		public static LoadScreenBar Instance;
		
		private int _timeoutToHide;
		public LoadScreenBar(){
			// Instance holds the most recently constructed object.
			Instance = this;
		}	
		
		public override void prepare(){
			
			RaiseComponentIsReady();
			
		}
		
		void Start(){
		}
		public override void setMessage(string message){
		}
		public override void setPercentLoaded(float total){
			WindowControlListScript.Instance.WindowSplashDownloadProgress.Progress = total;
		}
		public override void hide(){
			WindowControlListScript.Instance.WindowSplashDownloadProgress.Hide();
		}
		public override void HideNow(){
		}
		public override void show(){
			WindowControlListScript.Instance.WindowSplashDownloadProgress.Show();
		}
	}
}
