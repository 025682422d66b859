using System.Collections.Generic;
using UnityEngine;

namespace ARM.utils
{
	/// <summary>
	/// Ring buffer of the last 'size' rotations: once full, each new item replaces the oldest.
	/// Mean and median are taken per component (x, y, z, w), after turning every item to the same
	/// side as the oldest (q and -q are the same rotation), and normalised. An empty pool gives the
	/// identity.
	/// </summary>
	public class PoolQuaternion
	{
		private Quaternion[] _items;
		private int _next;
		private int _count;

		public PoolQuaternion(uint size)
		{
			_items = new Quaternion[size];
		}

		public void addItem(Quaternion item)
		{
			if (_items.Length == 0) return;
			_items[_next] = item;
			_next = (_next + 1) % _items.Length;
			if (_count < _items.Length) _count++;
		}

		public bool isFull()
		{
			return _count == _items.Length;
		}

		public void reset()
		{
			_next = 0;
			_count = 0;
		}

		/// <summary>
		/// The stored items, oldest first, each on the same side as the oldest.
		/// </summary>
		private Quaternion[] getAlignedItens()
		{
			Quaternion[] result = new Quaternion[_count];
			if (_count == 0) return result;
			int first = (_next - _count + _items.Length) % _items.Length;
			for (int i = 0; i < _count; i++) {
				Quaternion q = _items[(first + i) % _items.Length];
				if (i > 0 && Dot(result[0], q) < 0) {
					q = new Quaternion(-q.x, -q.y, -q.z, -q.w);
				}
				result[i] = q;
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
			return Normalize(PoolVector3.Median(x), PoolVector3.Median(y), PoolVector3.Median(z), PoolVector3.Median(w));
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
