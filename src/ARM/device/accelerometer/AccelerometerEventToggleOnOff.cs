/*
 * Turns on when the assigned dispatcher reports that movement has started and off when it ends.
 * With no dispatcher set, it turns on once in Start.
 */
using UnityEngine;
using ARM.abstracts;
using ARM.device.abstracts;

namespace ARM.device.accelerometer
{
	public class AccelerometerEventToggleOnOff:ToggleOnOffAbstract
	{
		public AccelerometerEventDispacher accelerometerEvent;
		
		private void Start ()
		{
			if( accelerometerEvent != null ){
				accelerometerEvent.addOnMoveInitListener( _onMoveInit );
				accelerometerEvent.addOnMoveEndListener( _onMoveEnd );
			}else{
				// as no event was set as dependency, just fire start
				this.onTurnOnEvent();
			}
			
		}
		private void OnDestroy ()
		{
			// The same handlers are removed, so the dispatcher does not call into this destroyed
			// object.
			if( accelerometerEvent != null ){
				accelerometerEvent.removeOnMoveInitListener( _onMoveInit );
				accelerometerEvent.removeOnMoveEndListener( _onMoveEnd );
			}
		}
		protected void _onMoveInit()
		{				
			this.onTurnOnEvent();
		}
		
		protected void _onMoveEnd()
		{
			
			this.onTurnOffEvent();

		}
	}
}
