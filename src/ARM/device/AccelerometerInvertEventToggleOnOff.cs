/*
 * Turns off while the assigned dispatcher reports movement and turns back on when movement ends.
 * With no dispatcher set, it turns on once in Start.
 */
using UnityEngine;
using ARM.abstracts;
using ARM.device.abstracts;

namespace ARM.device
{
	public class AccelerometerInvertEventToggleOnOff:ToggleOnOffAbstract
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
			// Unsubscribes the same handlers, so the dispatcher no longer calls into this
			// destroyed object.
			if( accelerometerEvent != null ){
				accelerometerEvent.removeOnMoveInitListener( _onMoveInit );
				accelerometerEvent.removeOnMoveEndListener( _onMoveEnd );
			}
		}
		protected void _onMoveInit()
		{				
			this.onTurnOffEvent();
		}
		
		protected void _onMoveEnd()
		{		
			this.onTurnOnEvent();
			
		}
	}
}
