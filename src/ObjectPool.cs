/*
 * Extension methods that reuse GameObject instances per prefab. CreatePool fills a prefab's list
 * with inactive copies. Spawn takes an instance from that list, or makes one, and records which
 * prefab it came from. Recycle uses that record to deactivate the instance and return it to the
 * list. Both dictionaries are static, so they are shared across the whole app.
 */
using System.Collections.Generic;
using UnityEngine;

public static class ObjectPool
{
	static Dictionary<GameObject, List<GameObject>> pooledObjects = new Dictionary<GameObject, List<GameObject>>();
	static Dictionary<GameObject, GameObject> spawnedObjects = new Dictionary<GameObject, GameObject>();

	public static void CreatePool(this GameObject prefab, int initialPoolSize)
	{
		// A second call for the same prefab is ignored, including its new size.
		if (pooledObjects.ContainsKey(prefab))
			return;

		List<GameObject> list = new List<GameObject>();
		for (int i = 0; i < initialPoolSize; i++)
		{
			GameObject obj = Object.Instantiate(prefab);
			obj.SetActive(false);
			list.Add(obj);
		}
		pooledObjects.Add(prefab, list);
	}

	public static GameObject Spawn(this GameObject prefab)
	{
		return prefab.Spawn(null, Vector3.zero);
	}

	public static GameObject Spawn(this GameObject prefab, Transform parent)
	{
		return prefab.Spawn(parent, Vector3.zero);
	}

	public static GameObject Spawn(this GameObject prefab, Transform parent, Vector3 position)
	{
		List<GameObject> list;
		// A prefab with no pool is simply instantiated and not tracked, so Recycle later destroys
		// that instance.
		if (!pooledObjects.TryGetValue(prefab, out list))
		{
			GameObject made = Object.Instantiate(prefab, parent);
			made.transform.localPosition = position;
			return made;
		}

		GameObject obj;
		if (list.Count > 0)
		{
			// The most recently recycled instance is reused first.
			obj = list[list.Count - 1];
			list.RemoveAt(list.Count - 1);
		}
		else
		{
			obj = Object.Instantiate(prefab);
		}
		obj.transform.SetParent(parent, false);
		obj.transform.localPosition = position;
		obj.SetActive(true);
		spawnedObjects.Add(obj, prefab);
		return obj;
	}

	public static void Recycle(this GameObject obj)
	{
		GameObject prefab;
		if (spawnedObjects.TryGetValue(obj, out prefab))
		{
			spawnedObjects.Remove(obj);
			obj.SetActive(false);
			pooledObjects[prefab].Add(obj);
		}
		else
		{
			Object.Destroy(obj);
		}
	}
}
