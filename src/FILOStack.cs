using System.Collections;
using System.Collections.Generic;

/// <summary>
/// A stack whose oldest entry can be dropped. Enumeration runs from the oldest entry to the
/// newest, so First() is the oldest.
/// </summary>
public class FILOStack<T> : IEnumerable<T>
{
	private LinkedList<T> list = new LinkedList<T>();

	public int Count
	{
		get { return list.Count; }
	}

	public void Push(T item)
	{
		list.AddLast(item);
	}

	public T Pop()
	{
		T item = list.Last.Value;
		list.RemoveLast();
		return item;
	}

	public T Peek()
	{
		return list.Last.Value;
	}

	/// <summary>
	/// Drops the oldest entry.
	/// </summary>
	public void RemoveFirst()
	{
		list.RemoveFirst();
	}

	public IEnumerator<T> GetEnumerator()
	{
		return list.GetEnumerator();
	}

	IEnumerator IEnumerable.GetEnumerator()
	{
		return GetEnumerator();
	}
}
