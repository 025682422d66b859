/*
 * Combines the progress of several ProgressEventsAbstract children into a single weighted progress
 * value and a single complete event. SetProgressComponents gives the children to an internal
 * GroupComponentsManager for readiness, then subscribes to each child's progress and complete
 * events. Each progress event adds up the children's weighted progress, capped at 1, and complete
 * fires once every child reports complete.
 */
using UnityEngine;
using ARM.abstracts;

namespace ARM.components{
	public class GroupProgressComponentsManager : ProgressEventsAbstract {
		
		protected GroupComponentsManager groupComponentManager;

		public GroupProgressComponentsManager(){

			groupComponentManager = new GroupComponentsManager(); 
		}

		protected ProgressEventsAbstract[] _components;
		public void SetProgressComponents( ProgressEventsAbstract[] components ){
			
			this._components = components;

			this.groupComponentManager.SetComponents( components );


			// InitLoaderListener runs once, below, whether the group is ready yet or not, so each
			// child gets one progress and one complete handler.
			_isComponentReady = groupComponentManager.isComponentIsReady();
			if( !_isComponentReady ){
				
				groupComponentManager.prepare();
			}
			

			InitLoaderListener();

		}

		protected void InitLoaderListener(){
			
			float totalProp = 0;
			for( int i=0; i< _components.Length; i++ ){
				
				_components[i].AddProgressEventhandler( progressEvent );
				_components[i].AddCompleteEventhandler( completeEvent );
				
				// in case of someone did no took weight

				if( _components[i].weight >= 1 ){
					// A weight of 1 or more is replaced with an even share; with 4 children that
					// is 1f/4 = 0.25.
					_components[i].weight = 1f/_components.Length;
				}

				totalProp += _components[i].weight;
			}
			
		}

		protected void completeEvent(){		
			
			for( int i=0; i< _components.Length; i++ ){			
				if( !_components[i].isComplete() ){
					return;
				}
			}
			RaiseComplete();
			
		}
		
		/// <summary>
		/// Rebuilds the total from every child's weighted progress on each event, rather than from
		/// the subTotal passed in.
		/// </summary>
		protected void progressEvent( float subTotal ){
			
			float _totalLoaded = 0f;
			for( int i=0; i< _components.Length; i++ ){
				
				
				_totalLoaded += _components[i].GetCurrentProgressWithWeight();
			}
			if (_totalLoaded > 1) {
				_totalLoaded = 1f;
			}
			RaiseProgress( _totalLoaded );
		}
		
		/// <summary>
		/// Readiness comes from SetProgressComponents, so prepare does nothing.
		/// </summary>
		override public void prepare (){		
		}
		
		
	}
}
