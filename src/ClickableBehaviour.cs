/*
 * Opens an external URL when a touch or held left mouse button points at this object's collider,
 * then ignores further hits for a cooldown. Each LateUpdate casts a ray from the main camera
 * through the touch or mouse point. A hit on this object opens the link and schedules UnlockClick
 * after _unlockClickTimer seconds.
 */
using UnityEngine;

using MagicTV.globals;
public class ClickableBehaviour : MonoBehaviour {
	
	public string _externalLink;
	public float _unlockClickTimer;

	private bool _hasClick;
	private bool _clickLocked;


	void Start () {
		// Clicking is enabled only if a link is set when Start runs; a cooldown of zero or less
		// becomes 3 seconds.
		if(_externalLink != null){
			_hasClick = true;
			if(_unlockClickTimer <= 0)
				_unlockClickTimer = 3.0f;
		}

	}
	
	private void OpenLink(){
		if(_externalLink != null)
			Application.OpenURL (_externalLink);

	}

	private void checkClick(){
		if(!_hasClick)
			return;

		if(_clickLocked)
			return;

		if(Input.touchCount == 0 && !Input.GetMouseButton(0))
			return;

		RaycastHit hit;
		Ray ray = getRay();
		
		if(Physics.Raycast(ray, out hit)){
			Debug.DrawLine(ray.origin, hit.point);
			if(gameObject.GetInstanceID()==hit.collider.gameObject.GetInstanceID()){
				OpenLink();
				_clickLocked = true;

				Invoke("UnlockClick",_unlockClickTimer);

			}
		}
	}

	private void UnlockClick(){
		_clickLocked = false;
	}

	private Ray getRay(){
		// With two or more touches the mouse position is used instead of any touch.
		if(Input.touchCount == 1)
			return Camera.main.ScreenPointToRay(Input.GetTouch(0).position);
		return Camera.main.ScreenPointToRay(Input.mousePosition);
	}


	void LateUpdate () {
		checkClick();
	}
	

}
