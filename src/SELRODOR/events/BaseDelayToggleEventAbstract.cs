/*
 * Delays on and off signals: _turnToOn and _turnToOff arm a timer, and Update fires onTurnOnEvent
 * or onTurnOffEvent once delayToOn or delayToOff seconds have passed, or the event fires at once
 * when the delay is zero or less. Arming one direction cancels a pending request in the other.
 * Delays can be set from a float list or a string, and Reset reapplies _inicialConfig.
 */
using UnityEngine;
using System.Collections.Generic;
using ARM.abstracts;

namespace SELRODOR.events {
	public abstract class BaseDelayToggleEventAbstract : ToggleOnOffAbstract, ConfigurableListenerEventInterface, OnOffListenerEventInterface
	{
		/// <summary>
		/// While false, Update returns early, so pending timers stop counting but keep their
		/// progress until turnOn.
		/// </summary>
		public bool _active;

		private float _totalTimeElapsedOn;
		private bool _wantToOn = false;
		private bool _timerEnabledOn = false;
		public float delayToOn = 1f;
		
		private float _totalTimeElapsedOff;
		private bool _wantToOff = false;
		private bool _timerEnabledOff = false;
		public float delayToOff = 1f;

		protected List<float> _inicialConfig = new List<float>();
		
		public string getUniqueName(){
			return gameObject.name;
		}
		
		
		public void  turnOn(){
			_active = true;
		}
		
		public void turnOff(){
			_active = false;
		}
		
		public void ResetOnOff(){
			_active = true;
		}
		
		public bool isActive(){
			return _active;
		}
		
		public GameObject getGameObjectReference(){
			return gameObject;
		}
		
		protected void _turnToOn(){
			// Cancels a pending off so only the most recent request fires.
			_wantToOff = false;
			if (delayToOn > 0f){
				_wantToOn = true;
				// A repeated request restarts the count from zero, postponing the event.
				_totalTimeElapsedOn = 0f;
			} else {
				onTurnOnEvent();
			}
		}
		
		protected void _turnToOff(){
			_wantToOn = false;
			if (delayToOff > 0f){
				_wantToOff = true;
				_totalTimeElapsedOff = 0f;
			} else {
				onTurnOffEvent();
			}
		}
		public void configByFloatList(List<float> config)
		{
			// An empty list leaves both delays unchanged; a single value sets only delayToOn.
			if(config.Count<1)
				return;
			
			if (config.Count>0)
				delayToOn = config[0]; 
			
			if (config.Count>1)
				delayToOff = config[1];
		}
		
		void Update()
		{
			if (!_active)return;
			// Turn On Handling
			_timerEnabledOn = delayToOn > 0 && _wantToOn && _totalTimeElapsedOn < delayToOn;
			if (_timerEnabledOn){
				_totalTimeElapsedOn += Time.deltaTime;
				if (_totalTimeElapsedOn >= delayToOn){
					_wantToOn = false;
					_totalTimeElapsedOn = 0f;
					onTurnOnEvent();
				}
			}
			// Turn off handling
			_timerEnabledOff = delayToOff > 0 && _wantToOff && _totalTimeElapsedOff < delayToOff;
			if (_timerEnabledOff){
				_totalTimeElapsedOff += Time.deltaTime;
				if (_totalTimeElapsedOff >= delayToOff){
					_wantToOff = false;
					_totalTimeElapsedOff = 0f;
					onTurnOffEvent();
				}
			}
		}
		
		
		public void configByString(string metadata){
			// The first parsed value becomes delayToOn and the second delayToOff.
			List<float> config = PipeToList.ParseReturningFloats(metadata);
			configByFloatList(config);
		}
		
		public void Reset(){
			Debug.LogError("Resetando o delay ");
			// The list holds whatever a subclass stored; DelayToggleEvent stores the starting
			// delays in Start, and an empty list changes nothing.
			configByFloatList(_inicialConfig);
		}
		
			
	}

}
