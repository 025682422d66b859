/*
 * Polls a filter each frame and signals off while the filter runs, meaning active and not
 * bypassed, and on when it is bypassed or inactive. Events fire only on a change.
 */
using UnityEngine;
using ARM.abstracts;
using ARM.transform.filters.abstracts;

namespace SELRODOR.events{
	public class InvertFilterActiveToggleOnOff : ToggleOnOffAbstract{
		public bool ligado = false;
		protected bool _lastValue;
		public TransformPositionAngleFilterAbstract filterToInvertActive;
		protected bool _hasFilter;
		
		void Start(){
			_hasFilter = filterToInvertActive!=null;
		}
		
		// Update is called once per frame
		void Update () {
			if(_hasFilter){
				// True only when the filter is active and not bypassed.
				ligado = !(filterToInvertActive.byPass || !(filterToInvertActive._active));
				// _lastValue starts false, so a running filter fires off in the first Update while
				// an idle one fires nothing.
				if (ligado!=_lastValue){
					_lastValue = ligado;
					if(ligado){
						Debug.LogWarning("onTurnOffEvent");
						onTurnOffEvent();
					}
					else{
						Debug.LogWarning("onTurnOnEvent");
						onTurnOnEvent();
					}
				}
			}
		}
	}
}
