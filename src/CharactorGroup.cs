/*
 * Holds a list of combatants and answers roster queries about them. Aliveness is recomputed from
 * each member's nowHp on every call, so GetAlives returns a fresh list, while GetAll returns the
 * backing list itself.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class CharactorGroup<T> where T : CharactorBaseModel
{
	public List<T> list = new List<T>();

	public void RecoveryAll()
	{
		foreach (CharactorBaseModel item in list)
		{
			item.Recovery();
		}
	}

	public bool IsWipeout()
	{
		if (GetAlives().Count == 0)
		{
			return true;
		}
		return false;
	}

	public List<T> GetAlives()
	{
		List<T> alives = new List<T>();
		foreach (T item in this.list)
		{
			if (item.IsAlive())
			{
				alives.Add(item);
			}
		}
		return alives;
	}

	public List<T> GetAll()
	{
		return this.list;
	}

	public T Get(int index)
	{
		// The check lets index == Count through and only logs. Bad indexes still throw from the
		// list indexer.
		if (index < 0 || list.Count < index)
		{
			Debug.LogError("allymodel index is 0~4 but:" + index);
		}
		return list[index];
	}

	public int Count()
	{
		return list.Count;
	}

	public int IndexOf(T model)
	{
		return list.IndexOf(model);
	}
}
