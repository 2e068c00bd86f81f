using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Pool for one id. Free objects wait inactive under rootPoolerFree; handed-out ones sit under
/// rootPoolerOccupied. Subclasses make the roots and say how a new object is made.
/// </summary>
public class CPooler : Object
{
	protected GameObject rootPoolerFree;
	protected GameObject rootPoolerOccupied;
	protected List<GameObject> poolerFree = new List<GameObject>();
	protected List<GameObject> poolerOccupied = new List<GameObject>();

	public CPooler(string idPooler)
	{
		name = idPooler;
	}

	// A plain pool has no prefab folder to make objects from.
	public virtual GameObject InitNewPooler(string idPooler)
	{
		Debug.LogError("No prefab for pooler: " + idPooler);
		return null;
	}

	/// <summary>
	/// A free object moves to the occupied root and list; with none free, InitNewPooler makes one.
	/// </summary>
	public GameObject Use()
	{
		if (poolerFree.Count == 0)
		{
			return InitNewPooler(name);
		}
		GameObject go = poolerFree[poolerFree.Count - 1];
		poolerFree.RemoveAt(poolerFree.Count - 1);
		go.transform.SetParent(rootPoolerOccupied.transform, false);
		poolerOccupied.Add(go);
		return go;
	}

	public void Return(GameObject go)
	{
		go.SetActive(false);
		go.transform.SetParent(rootPoolerFree.transform, false);
		poolerOccupied.Remove(go);
		if (!poolerFree.Contains(go))
		{
			poolerFree.Add(go);
		}
	}
}
