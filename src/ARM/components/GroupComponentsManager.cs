/*
 * Becomes ready once every component passed to SetComponents is ready. If not all of them are
 * ready yet, checkAllIsReady is subscribed to each component's ready event, and it rescans on
 * every event. prepare raises ready at once for a null or empty set, and otherwise calls prepare
 * on every component.
 */
using UnityEngine;
using ARM.abstracts.components;
using ARM.interfaces;

namespace ARM.components{
	public class GroupComponentsManager : GeneralComponentsObjectAbstract {
		protected GeneralComponentInterface[] _components;

		public void SetComponents( params GeneralComponentInterface[] components )
		{
			if( components == null )
				return;

			this._components = components;

			// Checked first, so a set that is already all ready raises ready at once and
			// subscribes nothing.
			checkAllIsReady();
			if( this._isComponentReady )
				return;

			for( int i=0; i<_components.Length; i++){
				_components[i].AddCompoentIsReadyEventHandler( new OnEvent( checkAllIsReady ) );
			}
				
		}

		protected void checkAllIsReady(){
			if (_components == null)
				return;

			for( int i=0; i<_components.Length; i++){
				if( !_components[i].isComponentIsReady() ){
					return;
				}
			}
			RaiseComponentIsReady();
		}

		override public void prepare (){
			if( this._components == null ){
				this.RaiseComponentIsReady();
				return;
			}
			if( this._components.Length <= 0 ){
				this.RaiseComponentIsReady();
				return;
			}
			this.checkAllIsReady();
			if( this._isComponentReady )
				return;

			// Calls prepare on every component, including those already ready; the subscriptions
			// made in SetComponents report the outcome.
			for( int i=0; i<_components.Length; i++){
				_components[i].prepare();
			}
		}

	}
}
