/*
 * Static helpers that show or hide a GameObject tree by switching its renderers and colliders on
 * or off, or by setting the object's active flag.
 */
using UnityEngine;

namespace SELRODOR.display{
	public class SimpleView : MonoBehaviour {
		
		private bool _state;
		private bool _onOff;
		
		public static void Show(GameObject presentation){
			// The true argument includes inactive children, so their components are switched too
			// and are ready when they are later activated.
			Renderer[] rendererComponents =  presentation.GetComponentsInChildren<Renderer>(true); 
			Collider[] colliderComponents =  presentation.GetComponentsInChildren<Collider>(true); 
			changeState(presentation,rendererComponents,colliderComponents,true);
		}
		
		public static void Hide(GameObject presentation){
			Renderer[] rendererComponents =  presentation.GetComponentsInChildren<Renderer>(true); 
			Collider[] colliderComponents =  presentation.GetComponentsInChildren<Collider>(true); 
			changeState(presentation,rendererComponents,colliderComponents,false);
		}
		
		private static void changeState(GameObject presentation, Renderer[] rendererComponents, Collider[] colliderComponents, bool _state){
		if(rendererComponents != null && rendererComponents.Length > 0){
				foreach (Renderer r in rendererComponents) {
					r.enabled = _state;
				}	
			}
			if(colliderComponents != null && colliderComponents.Length >0){
				foreach(Collider coll in colliderComponents){
					coll.enabled = _state;
				}	
			}
			if(presentation == null) return;
			Renderer myRenderer = presentation.GetComponent<Renderer>();
			if(myRenderer != null) myRenderer.enabled = _state;
	}


		/// <summary>
		/// Sets the active flag of the object itself; its children become inactive in the hierarchy
		/// with it, while their own component states are left unchanged.
		/// </summary>
		public static void setChildrenOnOff(bool _onOff,GameObject presentation){
			if(presentation != null && presentation.gameObject != null){
				presentation.gameObject.SetActive(_onOff);	
			}
		}
	}

}
