using System.Collections.Generic;
using UnityEngine;

namespace ARM.utils
{
	/// <summary>
	/// Ring buffer of the last 'size' vectors: once full, each new item replaces the oldest.
	/// getMedian is the median of each component (the mean of the two middle values for an even
	/// count); an empty pool gives zero.
	/// </summary>
	public class PoolVector3
	{
		private Vector3[] _items;
		private int _next;
		private int _count;

		public PoolVector3(uint size)
		{
			_items = new Vector3[size];
		}

		public void addItem(Vector3 item)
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
		/// The stored items, oldest first.
		/// </summary>
		public Vector3[] getItens()
		{
			Vector3[] result = new Vector3[_count];
			if (_count == 0) return result;
			int first = (_next - _count + _items.Length) % _items.Length;
			for (int i = 0; i < _count; i++) {
				result[i] = _items[(first + i) % _items.Length];
			}
			return result;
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

		/// <summary>
		/// Median of the values (sorts the list).
		/// </summary>
		public static float Median(List<float> values)
		{
			values.Sort();
			int middle = values.Count / 2;
			if (values.Count % 2 == 1) return values[middle];
			return (values[middle - 1] + values[middle]) / 2f;
		}
	}
}
