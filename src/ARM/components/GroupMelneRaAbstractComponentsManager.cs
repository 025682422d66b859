/*
 * Scans the member array for the first component that is not ready, subscribes the scan to that
 * component's ready event, optionally reparents it under this object and prepares it. Each ready
 * event repeats the scan, until every non-null member is ready and the group raises its own ready.
 * Run, Stop and SetBundleVO are forwarded to each non-null member. Dispose disposes the members
 * only once the group is ready, and then destroys this GameObject.
 */
using UnityEngine;
using ARM.abstracts.components;
using MagicTV.vo;
using MagicTV.abstracts;

namespace ARM.components{
	/// <summary>
	/// Prepares its melnera components one at a time, in array order, and runs, stops and disposes
	/// them as a group.
	/// </summary>
	public class GroupMelneRaAbstractComponentsManager : MelneRaAbstract {


		protected BundleVO _bundleVO;
		protected MelneRaAbstract[] _components;

		public void SetComponents( MelneRaAbstract[] components )
		{
			if( components == null )
				return;
			
			Debug.Log( "GC GroupComponentsManager . SetComponents ( "+ components.Length + ")  componentes:"+ components );

				// A debug array of each member's GameObject; a null member is logged and leaves
				// its slot null.
				this._debugInsideInApps = new GameObject[ components.Length ];
				for( int i=0; i<components.Length; i++){
					if( components[i]==null ){
						Debug.LogError( "GroupMelneRaAbstractComponentManager . SetComponents ~ componente NULL !!!!!! " );
					}else{
						this._debugInsideInApps[i] = components[i].gameObject;
					}
				}

			
			this._components = components;
			
			DebugTotalComponents = _components.Length;

			// SetComponents starts no preparation; prepare must be called afterward.
			if(  this._isComponentReady )
				return;
			
		}
		
		protected void checkAllIsReady(){
			if (_components == null)
				return;
			
			
			for( int i=0; i<_components.Length; i++){
				if( _components[i] != null ){
					
					// Removed before it may be added again, so repeated scans keep at most one
					// subscription per member. Removing through a new delegate works because
					// delegates over the same method and target compare equal.
					_components[i].RemoveCompoentIsReadyEventHandler( new OnEvent( checkAllIsReady) );
					
					if( !_components[i].isComponentIsReady() ){
						_components[i].AddCompoentIsReadyEventHandler( new OnEvent( checkAllIsReady) );
						
						if (!keepGameObjectHierarchy) {
							_components [i].gameObject.transform.parent = this.gameObject.transform;
						}

						_components [i].prepare ();
						// Returns after starting a single preparation; that member's ready event
						// calls back here to move on to the next one.
						return;
					}
				}
			}
			// Null members are skipped, so an array holding only nulls reads as ready.
			RaiseComponentIsReady();
		}

		private bool _preparing;

		override public void prepare (){

			// Only this class can set _preparing, and it never clears it, so prepare does its work
			// only once per instance.
			if (_preparing) {
				return;
			}
			_preparing = true;
			// A null or empty array raises ready at once.
			if (this._components == null) {
				this.RaiseComponentIsReady ();
				return;
			}
			if (this._components.Length <= 0) {
				this.RaiseComponentIsReady ();
				return;
			}
			if( this._isComponentReady )
				return;

			
			this.checkAllIsReady();
			
			
		}

		private void doDispose(){
			removeGameObject();
		}
		private void removeGameObject(){

			// DestroyImmediate removes the object at once rather than at the end of the frame.
			Object.DestroyImmediate (this.gameObject);
		}

		public override void Dispose(){			
			
			if( this._components == null ){
				doDispose();
				return;
			}
			if( this._components.Length <= 0 ){
				doDispose();
				return;
			}
			// Before the group is ready, its members are not disposed; only this object is
			// destroyed.
			if( !this._isComponentReady ){
				doDispose();
				return;
			}

			for( int i=0; i<_components.Length; i++){
				if( _components[i] != null )
					_components[i].Dispose();
			}
			doDispose();
		}
		public override void DoRun(){
			if( this._components == null ){			
				return;
			}
			if( this._components.Length <= 0 ){			
				return;
			}
			// Run and Stop do nothing until the group is ready, and they skip null members.
			if( !this._isComponentReady )
				return;


			for( int i=0; i<_components.Length; i++){
				if (_components [i] == null) {
					Debug.LogWarning ("GroupMelneRaAbstractComponentsManager "+i+"  . Run : não encontrou esse componente");
					continue;
				}
				_components[i].Run();
			}
		}
	
		
		public override void DoStop()
		{
			if( this._components == null ){			
				return;
			}
			if( this._components.Length <= 0 ){			
				return;
			}
			if( !this._isComponentReady )
				return;
			
			
			for( int i=0; i<_components.Length; i++){
				if( _components[i] == null ){
					Debug.LogWarning( "GroupMelneRaAbstract . Stop ~ Mais um componente que veio null na lista");
					continue;
				}
				_components[i].Stop();
			}
		}
	
		public override void SetBundleVO( BundleVO bundle )
		{
			// The bundle is stored even when there are no members to forward it to.
			_bundleVO = bundle;
	
			if( this._components == null || this._components.Length <= 0 ){			
				return;
			}
			
			for( int i=0; i<_components.Length; i++){
				if (_components [i] == null) {
					Debug.LogWarning ("GroupMelneRaAbstractComponentsManager . SetBundle : não encontrou esse componente");
					continue;
				}
				_components[i].SetBundleVO(bundle);
			}
		}

		public int DebugTotalComponents;
		/// <summary>
		/// When false, each member is moved under this object just before it is prepared.
		/// </summary>
		public bool keepGameObjectHierarchy;

		public GameObject[] _debugInsideInApps;


		#region implemented abstract members of MelneRaAbstract

		public override string GetMelneRaName ()
		{
			return "Its a Group!";
		}

		#endregion




	}
}
