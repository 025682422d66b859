using UnityEngine;
using ARM.abstracts.components;
using ARM.animation;

namespace ARM.components{
	/// <summary>
	/// Plays its components one after another; each one's finished event calls Play again to start
	/// the next, and finishing happens after the last.
	/// </summary>
	public class GroupStartableComponentsManager : GenericStartableComponentControllAbstract {

		protected GenericStartableComponentControllAbstract[] _components;
		private int _nextIndex;

		public void SetComponents( GenericStartableComponentControllAbstract[] components )
		{
			if( components == null )
				return;

			this._components = components;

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

			for( int i=0; i<_components.Length; i++){
				_components[i].AddCompoentIsReadyEventHandler( new OnEvent( checkAllIsReady ) );
				_components[i].prepare();
			}
		}
	
		public override void Play ()
		{
			if (_components == null) {
				return;
			}
			if (_components.Length <= 0) {
				return;
			}
				
			base.Play ();
			
			// If not ready, Play re-runs itself from the ready event after prepare.
			if (!isComponentIsReady ()) {
				AddCompoentIsReadyEventHandler (Play);
				prepare ();
				return;
			}
			
			// The member is handed Play once, even when it is played again after Pause or Stop;
			// finishing sets _nextIndex back to 0, so a later Play plays the group again.
			if (_nextIndex < _components.Length) {					
				_nextIndex++;
				_components [_nextIndex - 1].RemoveOnFinishedEventHandler (Play);
				_components [_nextIndex - 1].AddOnFinishedEventHandler (Play);
				_components [_nextIndex - 1].Play ();					
				return;
			} else {
				_nextIndex = 0;
				RaiseOnFinishedEventHandler ();
			}

		}
		
		/// <summary>
		/// Stops the playing component, the one before _nextIndex, and steps the index back to it,
		/// so Play plays it again. Throws if no components were set.
		/// </summary>
		public override void Stop ()
		{
			
			base.Stop ();
			if (_nextIndex > 0) {				
				_components [_nextIndex - 1].Stop ();
				_nextIndex--;
			}

			
		}
		
		/// <summary>
		/// Same stepping back as Stop, so resuming replays from the earlier index.
		/// </summary>
		public override void Pause ()
		{
			
			base.Pause ();
			if (_nextIndex > 0) {
				_components [_nextIndex - 1].Pause ();
				_nextIndex--;
			}
			
		}
	}
	
}
