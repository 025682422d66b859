/*
 * Each LateUpdate after Start, turns the four inspector Euler vectors into quaternions, refills
 * the pool with them, and shows the pool's median and mean as Euler angles.
 */
using UnityEngine;
using ARM.utils;

public class DebugMedianVector3 : MonoBehaviour
{

	public Vector4 vec1 = Vector3.zero;
	public Vector4 vec2 = Vector3.zero;
	public Vector4 vec3 = Vector3.zero;
	public Vector4 vec4 = Vector3.zero;
	public Vector4 median = Vector3.zero;
	public Vector4 mean = Vector3.zero;

	protected PoolQuaternion pool;
	
	private bool _loaded = false;

	// Use this for initialization
	void Start ()
	{
		pool = new PoolQuaternion (4);
		_loaded = true;
	}

	

	private void LateUpdate ()
	{
		// _loaded keeps LateUpdate from using pool before Start has created it.
		if (_loaded) {
			pool.reset ();
			pool.addItem (Quaternion.Euler (vec1));
			pool.addItem (Quaternion.Euler (vec2));
			pool.addItem (Quaternion.Euler (vec3));
			pool.addItem (Quaternion.Euler (vec4));
			median = pool.getMedian ().eulerAngles;
			mean = pool.getMean ().eulerAngles;

		}	

	}

}
