/*
 * Gives a component that is not on a GameObject a readiness flag and a ready event. Subclasses do
 * their setup in prepare and call RaiseComponentIsReady, which sets the flag before notifying
 * handlers, so a handler already sees isComponentIsReady as true.
 */
using ARM.interfaces;

namespace ARM.abstracts.components{
	/// <summary>
	/// Plain-object twin of GeneralComponentsAbstract, for components that are not on a GameObject.
	/// </summary>
	public abstract class GeneralComponentsObjectAbstract : GeneralComponentInterface {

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
