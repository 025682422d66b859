using System.Collections.Generic;
using UnityEngine;

namespace ARM.utils
{
	/// <summary>
	/// Ring buffer of the last 'size' vectors. getMedian is the median of each component; an empty
	/// pool gives zero.
	/// </summary>
	public class PoolVector3 : Pool<Vector3>
	{
		public PoolVector3(uint size) : base(size)
		{
		}

		public Vector3 getMedian()
		{
			Vector3[] items = getItens();
			if (items.Length == 0) return Vector3.zero;
			List<float> x = new List<float>();
			List<float> y = new List<float>();
			List<float> z = new List<float>();
			foreach (Vector3 item in items) {
				x.Add(item.x);
				y.Add(item.y);
				z.Add(item.z);
			}
			return new Vector3(Median(x), Median(y), Median(z));
		}
	}
}
