/*
 * Spins the object about its local Y axis at speedy degrees per second and raises OnRotateComplete
 * each time the angle passes 360. The angle is kept in _currentRotation instead of being read back
 * from the transform, whose euler angles Unity may normalize.
 */
using UnityEngine;

namespace SELRODOR.display{
	public class RotateObject : MonoBehaviour {
		
		
		public delegate void OnRotateComplete();
		protected OnRotateComplete _onRotateComplete;
		
		public Vector3 _currentRotation;
		public float speedy = 2;
		public void AddOnRotateCompleteEventHandler (OnRotateComplete method){
			_onRotateComplete += method;
		}
		
		public void RemoveOnRotateCompleteEventHandler(OnRotateComplete method){
			_onRotateComplete -= method;
		}
		
		protected void RaiseOnRotateComplete()
		{
			if (_onRotateComplete != null) _onRotateComplete();
		}
		
		void Start () {
			_currentRotation = transform.localRotation.eulerAngles;
		}
		
		// Update is called once per frame
		void Update () {
			Vector3 localRotation = _currentRotation;
			localRotation.y += Time.deltaTime * speedy;
			// Subtracting 360 keeps the remainder, e.g. 361.5 becomes 1.5, so the turn continues
			// smoothly.
			if (localRotation.y > 360f){
				localRotation.y-=360f;
				RaiseOnRotateComplete();
			}
			_currentRotation = localRotation;
			transform.localRotation = Quaternion.Euler(localRotation);
		}
	}

}
