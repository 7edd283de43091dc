// Stands in for UnityScript.Lang.Array, UnityScript's JavaScript-style array: an ordered list that grows as it is written.
using System;
using System.Collections;

namespace UnityScript.Lang
{
	public class Array : ICollection
	{
		private ArrayList list = new ArrayList();

		public Array()
		{
		}

		// A single item that is a collection (not a string) gives its elements.
		public Array(params object[] items)
		{
			if (items.Length == 1 && items[0] is ICollection && !(items[0] is string)) list.AddRange((ICollection)items[0]);
			else list.AddRange(items);
		}

		public static implicit operator Array(System.Array array)
		{
			return array == null ? null : new Array((object)array);
		}

		// Setting at or past the end grows the array, filling the gap with null.
		public object this[int index] {
			get { return list[index]; }
			set {
				while (list.Count <= index) list.Add(null);
				list[index] = value;
			}
		}

		public int length {
			get { return list.Count; }
		}

		public int Count {
			get { return list.Count; }
		}

		public int Push(object value)
		{
			list.Add(value);
			return list.Count;
		}

		public void Add(object value)
		{
			list.Add(value);
		}

		public void Remove(object item)
		{
			list.Remove(item);
		}

		public void RemoveAt(int index)
		{
			list.RemoveAt(index);
		}

		// A new Array: these items, then each collection's.
		public Array Concat(params ICollection[] collections)
		{
			Array result = new Array();
			result.list.AddRange(list);
			foreach (ICollection c in collections) result.list.AddRange(c);
			return result;
		}

		public Array concat(params ICollection[] collections)
		{
			return Concat(collections);
		}

		// The items from start up to (not including) end; a negative index counts from the end.
		public Array slice(int start, int end)
		{
			if (start < 0) start += list.Count;
			if (end < 0) end += list.Count;
			start = Math.Max(0, Math.Min(start, list.Count));
			end = Math.Max(start, Math.Min(end, list.Count));
			Array result = new Array();
			result.list.AddRange(list.GetRange(start, end - start));
			return result;
		}

		// Printed as JavaScript prints an array: the items joined by commas.
		public override string ToString()
		{
			return string.Join(",", list.ToArray());
		}

		public System.Array ToBuiltin(Type type)
		{
			return list.ToArray(type);
		}

		public IEnumerator GetEnumerator()
		{
			return list.GetEnumerator();
		}

		public void CopyTo(System.Array array, int index)
		{
			list.CopyTo(array, index);
		}

		public bool IsSynchronized {
			get { return false; }
		}

		public object SyncRoot {
			get { return list.SyncRoot; }
		}
	}
}
