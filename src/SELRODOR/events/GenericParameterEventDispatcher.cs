/*
 * A plain multicast event carrying a GenericParameterVO; Raise calls every subscribed handler and
 * does nothing when none is subscribed.
 */
using UnityEngine;

namespace SELRODOR.events{
	public class GenericParameterVO{
		public int id;
		public string type;
		public int intValue;
		public string stringValue;
		public float floatValue;
	}
	
	public class GenericParameterEventDispatcher{
		public delegate void GenericEvent(GenericParameterVO parameter);
		protected GenericEvent _genericEvent;
		public void AddOnGenericEventHandler(GenericEvent method){
			_genericEvent+=method;
		}
		
		public void RemoveOnGenericEventHandler(GenericEvent method){
			_genericEvent-=method;
		}	
		public void  Raise(GenericParameterVO parameter){
			if(_genericEvent==null)return;
			_genericEvent(parameter);
		}
	}

}
