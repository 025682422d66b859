/*
 * Base for components that report a change as a float; handlers are added and removed through the
 * two methods, and RaiseChageEvent does nothing while none is subscribed.
 */
using UnityEngine;

namespace SELRODOR.events {
	public abstract class ChangeEventAbstract : MonoBehaviour {
	
		public delegate void OnChangeEventHandler(float percentChange);
		protected OnChangeEventHandler onChangeEvent;
		
		public void addChangeEventListener(OnChangeEventHandler eventHandler){
			this.onChangeEvent+=eventHandler;
		}
		
		public void removeChangeEventListener(OnChangeEventHandler eventHandler){
			this.onChangeEvent-=eventHandler;
		}
		
		protected void RaiseChageEvent(float percentChange){
			if(onChangeEvent!=null) onChangeEvent(percentChange); 
		}
	}
}
