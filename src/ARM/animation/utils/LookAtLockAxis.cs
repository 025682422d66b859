/*
 * Each frame, turns the object toward a target, or toward the main camera when lookToCamera is
 * set. It then adds per-axis calibration offsets, puts any locked axis back to its local Euler
 * angle from before the turn, and wraps every angle into 0 to 360 before applying.
 */
using UnityEngine;


namespace ARM.animation.utils{
	public class LookAtLockAxis : MonoBehaviour {

		public bool lockX;
		public bool lockY;
		public bool lockZ;

		public float calibrationX;
		public float calibrationY;
		public float calibrationZ;
		
		public GameObject targetToLook;
		
		public bool lookToCamera;
		
		protected bool _hasTarget;

		
		void Start () {
			_hasTarget = ( targetToLook != null );
			
			// The camera overrides any assigned target, and Camera.main is read only once, here in
			// Start.
			if( lookToCamera ){
				_hasTarget = true;
				targetToLook = Camera.main.gameObject;
				
			}
		}
		public Vector3 debugRotation;
		public Quaternion debugRotationQuaternion;
		void Update () {
			if( _hasTarget ){
				// Captured before LookAt, so a locked axis can be restored to the angle it had
				// before this frame's turn.
				Vector3 lastRotation = transform.localRotation.eulerAngles;
				
				transform.LookAt( targetToLook.transform.position );
				
				Vector3 rotation = transform.localRotation.eulerAngles;

				debugRotationQuaternion = transform.localRotation;

				debugRotation = rotation;

				rotation.x += calibrationX;
				rotation.y += calibrationY;
				rotation.z += calibrationZ;

				// Locking runs after calibration, so a locked axis ignores its offset.
				if( lockX ){
					rotation.x = lastRotation.x;
				}

				if( lockY ){
					rotation.y = lastRotation.y;
				}

				if( lockZ ){
					rotation.z = lastRotation.z;
				}
				
				transform.localRotation = Quaternion.Euler( normalizeVector3( rotation ) );
			}
		}

		private Vector3 normalizeVector3( Vector3 newRotation ){
			
			newRotation.x = limitAngle( newRotation.x);
			newRotation.y = limitAngle( newRotation.y );
			newRotation.z = limitAngle( newRotation.z );
			
			return newRotation;
			
		}

		/// <summary>
		/// Wraps an angle into the range 0 to 360, with 360 itself kept: 370 becomes 10 and -30
		/// becomes 330.
		/// </summary>
		private float limitAngle( float angle ){
			while (angle > 360) {
				angle = angle -360f;
			}

			while( angle<0 ){
				angle = angle +360f;
			}

			return angle;
		}
	}
}
