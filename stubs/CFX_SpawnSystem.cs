// Stands in for the CFX_SpawnSystem effect pool: hands out an inactive instance of a prefab from
// that prefab's pool, and makes a new one when every instance is in use.
using System.Collections.Generic;
using UnityEngine;

public class CFX_SpawnSystem
{
	static readonly Dictionary<GameObject, List<GameObject>> pools = new Dictionary<GameObject, List<GameObject>>();

	public static GameObject GetNextObject(GameObject sourceObj, bool activateObject = true)
	{
		if (!pools.TryGetValue(sourceObj, out List<GameObject> pool)) pools[sourceObj] = pool = new List<GameObject>();
		GameObject next = pool.Find(o => o && !o.activeSelf);
		if (next == null)
		{
			next = (GameObject)Object.Instantiate(sourceObj, sourceObj.transform.position, sourceObj.transform.rotation);
			pool.Add(next);
		}
		if (activateObject) next.SetActive(true);
		return next;
	}
}
