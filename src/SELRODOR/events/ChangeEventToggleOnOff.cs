/*
 * Turns every change reported by the linked PluginChange into a delayed off signal through the
 * base class timers.
 */
using UnityEngine;

namespace SELRODOR.events{
	public class ChangeEventToggleOnOff : BaseDelayToggleEventAbstract {
		
		public ChangeEventAbstract PluginChange;
		protected bool _hasPluginChange;
		// Use this for initialization
		void Start () {
			if(PluginChange!=null){
				_hasPluginChange = true;
				PluginChange.addChangeEventListener(new ChangeEventAbstract.OnChangeEventHandler(changedEventHandler)); 
			}
		}
		
		protected void changedEventHandler(float percentChanged){
			// _turnToOff clears the pending on, so the net result is a pending off; only with
			// delayToOn at zero or less does an on fire first.
			_turnToOn();
			_turnToOff();
		}
	}

}
