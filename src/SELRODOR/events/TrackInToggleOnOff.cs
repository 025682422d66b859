/*
 * Signals on when the AR events report a track-in and off on a track-out, subscribing through the
 * AppRootEvents instance; the string argument is ignored.
 */
using UnityEngine;
using ARM.abstracts;

namespace SELRODOR.events{
	public class TrackInToggleOnOff : ToggleOnOffAbstract{
		public bool ResetOnTrackin = true;
		// Use this for initialization
		void Start () {
			MagicTV.globals.events.AppRootEvents.GetInstance().GetAR().onTrackIn+=new MagicTV.globals.AREvents.OnStringEvent(trackInHandler);
			MagicTV.globals.events.AppRootEvents.GetInstance().GetAR().onTrackOut+=new MagicTV.globals.AREvents.OnStringEvent(trackOutHandler);
		}
		
		void trackOutHandler(string s){
			onTurnOffEvent();
		}
		
		void trackInHandler(string s){
			// An off before each on gives listeners a fresh on edge even if the last signal was
			// already on.
			if(ResetOnTrackin){
				onTurnOffEvent();
			}
			onTurnOnEvent();
		}
	}
}
