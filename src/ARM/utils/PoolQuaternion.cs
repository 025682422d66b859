using System.Collections.Generic;
using UnityEngine;

namespace ARM.utils
{
	/// <summary>
	/// Ring buffer of the last 'size' rotations. Mean and median are taken per component (x, y, z,
	/// w), after turning every item to the same side as the oldest (q and -q are the same
	/// rotation), and normalised. An empty pool gives the identity.
	/// </summary>
	public class PoolQuaternion : Pool<Quaternion>
	{
		public PoolQuaternion(uint size) : base(size)
		{
		}

		/// <summary>
		/// The stored items, oldest first, each on the same side as the oldest.
		/// </summary>
		private Quaternion[] getAlignedItens()
		{
			Quaternion[] result = getItens();
			for (int i = 1; i < result.Length; i++) {
				Quaternion q = result[i];
				if (Dot(result[0], q) < 0) {
					result[i] = new Quaternion(-q.x, -q.y, -q.z, -q.w);
				}
			}
			return result;
		}

		public Quaternion getMean()
		{
			Quaternion[] items = getAlignedItens();
			if (items.Length == 0) return Quaternion.identity;
			float x = 0, y = 0, z = 0, w = 0;
			foreach (Quaternion q in items) {
				x += q.x;
				y += q.y;
				z += q.z;
				w += q.w;
			}
			return Normalize(x, y, z, w);
		}

		public Quaternion getMedian()
		{
			Quaternion[] items = getAlignedItens();
			if (items.Length == 0) return Quaternion.identity;
			List<float> x = new List<float>();
			List<float> y = new List<float>();
			List<float> z = new List<float>();
			List<float> w = new List<float>();
			foreach (Quaternion q in items) {
				x.Add(q.x);
				y.Add(q.y);
				z.Add(q.z);
				w.Add(q.w);
			}
			return Normalize(Median(x), Median(y), Median(z), Median(w));
		}

		private static float Dot(Quaternion a, Quaternion b)
		{
			return a.x * b.x + a.y * b.y + a.z * b.z + a.w * b.w;
		}

		private static Quaternion Normalize(float x, float y, float z, float w)
		{
			float length = Mathf.Sqrt(x * x + y * y + z * z + w * w);
			if (length < 0.000001f) return Quaternion.identity;
			return new Quaternion(x / length, y / length, z / length, w / length);
		}
	}
}
