/*
 * Raises on or off whenever ligado changes; _lastValue starts false, so a true starting value
 * fires on in the first Update.
 */
using UnityEngine;
using ARM.abstracts;

namespace SELRODOR.events{
	public class DebugToggleOnOff : ToggleOnOffAbstract{
		public bool ligado = false;
		protected bool _lastValue;
		
		// Update is called once per frame
		void Update () {
			if (ligado!=_lastValue){
				_lastValue = ligado;
				if(_lastValue){
					onTurnOnEvent();
				}
				else{
				onTurnOffEvent();
				}
			}
		
		}
	}

}
