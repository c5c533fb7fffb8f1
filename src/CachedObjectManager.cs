using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Pools of objects made from prefabs (damage digits, item pickups, event logs). Borrowing takes a
/// resting object of that prefab or makes a new one; a released object rests inactive under this
/// manager until it is borrowed again.
/// </summary>
public class CachedObjectManager : Singleton<CachedObjectManager>
{
	private readonly Dictionary<GameObject, List<CachedObject>> m_Pools = new Dictionary<GameObject, List<CachedObject>>();

	/// <summary>Makes objects of the prefab ahead until num of them rest in its pool.</summary>
	public void PreCacheObject(GameObject prefab, int num)
	{
		if (prefab == null) return;
		List<CachedObject> pool = GetPool(prefab);
		int resting = 0;
		foreach (CachedObject obj in pool)
		{
			if (!obj.IsBorrowed) resting++;
		}
		for (int i = resting; i < num; i++)
		{
			CachedObject obj = Create(prefab);
			pool.Add(obj);
			Rest(obj);
		}
	}

	public CachedObject BorrowObject(GameObject prefab)
	{
		if (prefab == null) return null;
		List<CachedObject> pool = GetPool(prefab);
		CachedObject result = null;
		foreach (CachedObject obj in pool)
		{
			if (!obj.IsBorrowed)
			{
				result = obj;
				break;
			}
		}

		bool isNew = result == null;
		if (isNew)
		{
			result = Create(prefab);
			pool.Add(result);
		}
		result.IsBorrowed = true;
		result.gameObject.SetActive(true);
		result.Init();
		// The engine starts a new object itself; a reused one is started again here.
		if (!isNew)
		{
			result.Start();
		}
		return result;
	}

	/// <summary>Takes an object back into its pool.</summary>
	public void ReturnObject(CachedObject obj)
	{
		if (obj == null) return;
		obj.IsBorrowed = false;
		Rest(obj);
	}

	private List<CachedObject> GetPool(GameObject prefab)
	{
		List<CachedObject> pool;
		if (!m_Pools.TryGetValue(prefab, out pool))
		{
			pool = new List<CachedObject>();
			m_Pools[prefab] = pool;
		}
		// Objects destroyed from outside (a scene's clean-up) leave the pool.
		pool.RemoveAll(o => o == null);
		return pool;
	}

	private CachedObject Create(GameObject prefab)
	{
		var go = Instantiate(prefab) as GameObject;
		go.name = prefab.name;
		CachedObject obj = go.GetComponent<CachedObject>();
		if (obj == null)
		{
			obj = go.AddComponent<CachedObject>();
		}
		return obj;
	}

	private void Rest(CachedObject obj)
	{
		obj.gameObject.SetActive(false);
		obj.transform.parent = transform;
	}
}
