/*
 * Passes on and off signals from another toggle through the base class delays.
 */
using UnityEngine;
using ARM.abstracts;

namespace SELRODOR.events{
	public class DelayToggleEvent : BaseDelayToggleEventAbstract
	{
		public ToggleOnOffAbstract toggle;

		// Use this for initialization
		void Start () {
			// The starting delays are recorded before any config string changes them, so Reset can
			// restore them.
			_inicialConfig.Add(delayToOn);
			_inicialConfig.Add(delayToOff);
			if(toggle!=null){
				toggle.addTurnOnChange(new ToggleOnOffAbstract.TurnChange(_turnToOn)); 
				toggle.addTurnOffChange(new ToggleOnOffAbstract.TurnChange(_turnToOff));
			}
		}
		
		
	}
}
