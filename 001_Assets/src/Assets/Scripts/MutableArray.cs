/*
 * Wraps a list of objects with index access and one shared forward cursor. GetFirst rewinds it and
 * returns the first item, and GetNext returns the items in order, then null past the end or on an
 * empty list.
 */
using System.Collections.Generic;

// Списки объектов менеджера игры, с курсором GetFirst/GetNext
public class MutableArray
{
	protected List<object> items = new List<object>();
	private int cursor;

	public int count
	{
		get { return items.Count; }
	}

	public object GetObject(int index)
	{
		return items[index];
	}

	public void AddObject(object obj)
	{
		items.Add(obj);
	}

	public void RemoveObject(int index)
	{
		items.RemoveAt(index);
	}

	public void Clear()
	{
		items.Clear();
	}

	public object GetFirst()
	{
		cursor = 0;
		return GetNext();
	}

	public object GetNext()
	{
		return cursor < items.Count ? items[cursor++] : null;
	}
}

public class BuiltinAarray : MutableArray
{
	public void SetCapacity(int capacity)
	{
		items.Capacity = capacity;
	}
}
