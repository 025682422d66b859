/*
 * A parameterless multicast event: handlers are added and removed, and Raise calls all of them or
 * does nothing when none is subscribed.
 */
using UnityEngine;

namespace SELRODOR.events{
	public class VoidEventDispatcher {
		public delegate void VoidEvent();
		protected VoidEvent _voidEvent;
		public void AddOnVoidEventHandler(VoidEvent method){
			_voidEvent+=method;
		}
		
		public void RemoveOnVoidEventHandler(VoidEvent method){
			_voidEvent-=method;
		}	
		public void  Raise(){
			if(_voidEvent==null)return;
			_voidEvent();
		}
	}

}
