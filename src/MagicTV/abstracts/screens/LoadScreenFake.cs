/*
 * Draws a load screen with Unity's immediate-mode GUI while _active is set, and show and hide only
 * toggle that flag. Each OnGUI pass draws the perspective and message. For some perspectives it
 * also draws a percentage with an eased bar, a cancel button, or confirm and skip buttons that
 * raise the load events.
 */
using System;

using UnityEngine;

using MagicTV.globals;

namespace MagicTV.abstracts.screens{
	public class LoadScreenFake : LoadScreenAbstract{

		public bool _active = false;
		
		private Perspective _currentPerspective;
		private String _message = string.Empty;
		public int totalInt;

		protected float _showedTotal;

		public LoadScreenFake(){
	
		}	

		public override void prepare(){
			RaiseComponentIsReady();
		}

		void OnGUI(){
			if(_active){
				GUI.Box (new Rect (100, 10, 600, 30), "LoadScreenFake " + _currentPerspective);
				GUI.Box (new Rect (100, 100, 600, 30), "mensagem do sistema:" + _message);

				if ((_currentPerspective == Perspective.UNSPECIFIC) || _currentPerspective == Perspective.PROGRESS_WITH_CANCEL) {
					// Lerp with t = deltaTime eases the bar toward the target; at 60 fps it covers
					// about 1/60 of the remaining gap per frame.
					_showedTotal = Mathf.Lerp(_showedTotal, totalInt, Time.deltaTime);
					GUI.Box (new Rect (100, 200, 600, 30), "porcentagem: " + totalInt + "%");
					// 6 pixels per percent, so 100 % gives 600 px, the width of the boxes above.
					GUI.Box (new Rect ( 100, 230, 6 * _showedTotal, 10 ), string.Empty);
				}
				// The cancel button appears only in PROGRESS_WITH_CANCEL, under the progress bar.
				if(_currentPerspective == Perspective.PROGRESS_WITH_CANCEL)
				 	if (GUI.Button (new Rect (10, 310, 200, 30), "CANCELAR!")) {
						RaiseLoadCanceled ();
					}
				// The buttons only raise events; the screen stays visible until hide is called.
				if(_currentPerspective == Perspective.ASK_TO_DOWNLOAD) {
					if (GUI.Button (new Rect (100, 200, 200, 30), "download?")) {
						RaiseLoadConfirmed ();
					}
					if (GUI.Button(new Rect(400, 200, 200, 30), "Pular"))
					{
						RaiseLoadCanceled ();
					}
				}
			}
		}
		public override void setMessage(string message){
		}
		public override void setPercentLoaded(float total){
			// total is a 0–1 fraction, e.g. 0.456 × 100 = 45.6 rounds to 46.
			totalInt = Mathf.RoundToInt(total * 100);
		}

		public override void HideNow(){
		}

		public override void hide(){
			_active = false;
		}
		public override void show(){
			_active = true;
		}
	}
}
