/*
 * Shared key-value store and named event hub. Three dictionaries hold float, string and int
 * values, and two more hold event dispatchers that are created on first request. Reading an absent
 * key returns a default instead of throwing.
 */
using UnityEngine;
using System.Collections.Generic;
using SELRODOR.events;

namespace MagicTV.in_apps
{
	public class MelneRaEventsChannel
	{
		protected Dictionary<string, float> _floatValues = new Dictionary<string, float>();
		
		protected Dictionary<string, string> _stringValues = new Dictionary<string, string>();
		
		protected Dictionary<string, int> _intValues = new Dictionary<string, int>();
		
		
		
		protected Dictionary<string, VoidEventDispatcher> _voidEvents = new Dictionary<string, VoidEventDispatcher>();
		protected Dictionary<string, GenericParameterEventDispatcher> _genericEvents = new Dictionary<string, GenericParameterEventDispatcher>();
		
		
		public MelneRaEventsChannel ()
		{
			
		}



		/// <summary>
		/// An absent key returns 0, which cannot be told apart from a stored 0.
		/// </summary>
		public float GetFloatValue(string key) {
			if (_floatValues.ContainsKey(key))
				return _floatValues[key];
			return 0;
		}
		
		/// <summary>
		/// Inserts or overwrites, so the last value set for a key wins.
		/// </summary>
		public void SetFloatValue(string key, float value) {
			if (_floatValues.ContainsKey(key)) {
				_floatValues[key] = value;
			} else {
				_floatValues.Add(key,value);
			}
		}

		public string GetStringValue(string key) {
			if (_stringValues.ContainsKey(key))
				return _stringValues[key];
			return string.Empty;
		}
		
		public void SetStringValue(string key, string value) {
			if (_stringValues.ContainsKey(key)) {
				_stringValues[key] = value;
			} else {
				_stringValues.Add(key,value);
			}
		}





		public int GetIntValue(string key) {
			if (_intValues.ContainsKey(key))
				return _intValues[key];
			return 0;
		}
		
		public void SetIntValue(string key, int value) {
			if (_intValues.ContainsKey(key)) {
				_intValues[key] = value;
			} else {
				_intValues.Add(key,value);
			}
		}

		
		/// <summary>
		/// Creates the dispatcher on first request, so a listener that subscribes before anything
		/// is raised and a caller that raises later share the same instance for that key.
		/// </summary>
		public VoidEventDispatcher GetVoidEventHandler(string key) {
			if (!_voidEvents.ContainsKey(key))
				_voidEvents.Add(key, new VoidEventDispatcher());
			
			return _voidEvents[key];
		}
		

		public GenericParameterEventDispatcher GetGenericParameterEventHandler(string key) {
			if (!_genericEvents.ContainsKey(key))
				_genericEvents.Add(key, new GenericParameterEventDispatcher());
			
			return _genericEvents[key];
		}
	}
}
