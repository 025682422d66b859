using UnityEngine;
using ARM.interfaces;

namespace ARM.abstracts.components{
	/// <summary>
	/// Root of the scene components: prepare() does the component's set-up and ends with
	/// RaiseComponentIsReady(), which sets the ready flag and then calls the ready handlers. Handlers
	/// stay subscribed until removed.
	/// </summary>
	public abstract class GeneralComponentsAbstract : MonoBehaviour, GeneralComponentInterface {

		protected bool _isComponentReady;

		private OnEvent onComponentIsReady;

		public abstract void prepare();

		public bool isComponentIsReady(){
			return _isComponentReady;
		}

		public void AddCompoentIsReadyEventHandler( OnEvent eventHandler ){
			onComponentIsReady += eventHandler;
		}

		public void RemoveCompoentIsReadyEventHandler( OnEvent eventHandler ){
			onComponentIsReady -= eventHandler;
		}

		protected void RaiseComponentIsReady(){
			_isComponentReady = true;
			if( onComponentIsReady != null ){
				onComponentIsReady();
			}
		}
	}
}
