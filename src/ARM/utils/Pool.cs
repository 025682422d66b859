using System.Collections.Generic;

namespace ARM.utils
{
	/// <summary>
	/// Ring buffer of the last 'size' items: once full, each new item replaces the oldest.
	/// </summary>
	public class Pool<T>
	{
		private T[] _items;
		private int _next;
		private int _count;

		public Pool(uint size)
		{
			_items = new T[size];
		}

		public void addItem(T item)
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
		public T[] getItens()
		{
			T[] result = new T[_count];
			if (_count == 0) return result;
			int first = (_next - _count + _items.Length) % _items.Length;
			for (int i = 0; i < _count; i++) {
				result[i] = _items[(first + i) % _items.Length];
			}
			return result;
		}

		/// <summary>
		/// Median of the values (sorts the list): the mean of the two middle values for an even count.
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
