/*
 * Keeps the public visible flag in step with the renderer's visibility callbacks and passes each
 * change to the ChangeVisible subscriber, if any.
 */
using UnityEngine;

[RequireComponent(typeof(MeshRenderer))]
public class AmIVisible : MonoBehaviour{
	private void OnBecameVisible(){
		RaiseChangeVisible(true);
	}
	
	private void OnBecameInvisible(){
		RaiseChangeVisible(false);
	}

	private void RaiseChangeVisible(bool visible)
	{
		this.visible = visible;
		if(ChangeVisible!=null){
			ChangeVisible(visible);
		}
	}
	public delegate void OnChangeVisible(bool m);
	public OnChangeVisible ChangeVisible;
	public bool visible;
}
