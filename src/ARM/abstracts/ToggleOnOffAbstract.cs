using UnityEngine;

namespace ARM.abstracts{
	/// <summary>
	/// Source of on and off events: subclasses call onTurnOnEvent / onTurnOffEvent, listeners
	/// subscribe with addTurnOnChange / addTurnOffChange.
	/// </summary>
	public abstract class ToggleOnOffAbstract : MonoBehaviour {

		public delegate void TurnChange();

		private TurnChange _onTurnOn;
		private TurnChange _onTurnOff;

		public void addTurnOnChange( TurnChange method ){
			_onTurnOn += method;
		}

		public void addTurnOffChange( TurnChange method ){
			_onTurnOff += method;
		}

		protected void onTurnOnEvent(){
			if( _onTurnOn != null ){
				_onTurnOn();
			}
		}

		protected void onTurnOffEvent(){
			if( _onTurnOff != null ){
				_onTurnOff();
			}
		}
	}
}
