using UnityEngine;

public class CameraOrbitDebugController : MonoBehaviour {
	public Vector3 orbitPivot;
	public float backAngle = 0f;
	public float upAngle = 1f;
	public float leftAngle = 2f;
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
		// Angles are degrees per frame, not per second, so orbit speed follows the frame rate.
		transform.RotateAround(orbitPivot,Vector3.up,upAngle);
		transform.RotateAround(orbitPivot,Vector3.left,leftAngle);
		transform.RotateAround(orbitPivot,Vector3.back,backAngle);
		transform.LookAt(orbitPivot);
	}
	
	
}
