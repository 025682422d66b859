using UnityEngine;

namespace ARM.utils
{
	/// <summary>
	/// Pose helpers: the opposite of a position and the inverse of a rotation.
	/// </summary>
	public static class Math
	{
		public static Vector3 InvertPosition(Vector3 pos)
		{
			return new Vector3(-pos.x, -pos.y, -pos.z);
		}

		public static Quaternion InvertRotation(Quaternion rot)
		{
			return Quaternion.Inverse(rot);
		}
	}
}
