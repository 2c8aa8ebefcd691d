// Stand-in for NGUI 2.x BetterList<T>, with the game's patched Count member.
using System.Collections.Generic;

/// <summary>
/// A growable array: the first "size" items of "buffer" are the list.
/// </summary>
public class BetterList<T>
{
	public T[] buffer;
	public int size = 0;

	/// <summary>The game's patch: the number of items (same as size).</summary>
	public int Count { get { return size; } }

	public IEnumerator<T> GetEnumerator ()
	{
		for (int i = 0; i < size; ++i) yield return buffer[i];
	}

	public T this[int i]
	{
		get { return buffer[i]; }
		set { buffer[i] = value; }
	}

	void AllocateMore ()
	{
		T[] newList = (buffer != null) ? new T[System.Math.Max(buffer.Length << 1, 32)] : new T[32];
		if (buffer != null && size > 0) System.Array.Copy(buffer, newList, size);
		buffer = newList;
	}

	public void Clear () { size = 0; }

	public void Release () { size = 0; buffer = null; }

	public void Add (T item)
	{
		if (buffer == null || size == buffer.Length) AllocateMore();
		buffer[size++] = item;
	}

	public bool Contains (T item)
	{
		if (buffer == null) return false;
		for (int i = 0; i < size; ++i) if (EqualityComparer<T>.Default.Equals(buffer[i], item)) return true;
		return false;
	}

	public bool Remove (T item)
	{
		if (buffer == null) return false;
		for (int i = 0; i < size; ++i)
		{
			if (EqualityComparer<T>.Default.Equals(buffer[i], item))
			{
				RemoveAt(i);
				return true;
			}
		}
		return false;
	}

	public void RemoveAt (int index)
	{
		if (buffer == null || index < 0 || index >= size) return;
		--size;
		for (int b = index; b < size; ++b) buffer[b] = buffer[b + 1];
		buffer[size] = default(T);
	}

	public T[] ToArray ()
	{
		T[] list = new T[size];
		if (size > 0) System.Array.Copy(buffer, list, size);
		return list;
	}
}
