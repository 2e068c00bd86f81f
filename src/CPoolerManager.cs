/*
 * Keeps one pool per id in a lazily created singleton and hands out or takes back pooled
 * GameObjects. For an unknown id, Use builds the pool from the given type, then takes an object
 * from it in an inactive state. The typed helpers UseParticle, UseUGUI and UseAudio3D configure
 * that object and only then activate it, so its OnEnable sees the finished setup. Return reads the
 * id stored on the object's CPoolerObject to find the owning pool.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

// Object Poller Manager, every object want to use this pooler must extend CPoolerObject

public class CPoolerManager : MonoBehaviour
{
	public enum PoolerType
	{
		PARTICLE,
		UGUI,
		AUDIO3D
	}

	private static CPoolerManager instance = null;
	private static GameObject singletonGameObject = null;

	// containing pooler of object, key = ID, value = each object pooler
	private Dictionary<string, CPooler> _pooler = null;

	public CPoolerManager()
	{}

	private static object singletonLock = new object();

	// Init Manager, must be call first
	public static void Init()
	{
		// The check runs once outside and once inside the lock, so most calls skip locking while
		// two racing callers still build only one manager.
		if(instance != null)
			return;
		
		lock(singletonLock)
		{
			if(instance != null)
				return;
			
			singletonGameObject = new GameObject();
			// AddComponent runs Awake at once on this active object, so the pool dictionary exists
			// before Init returns.
			instance = singletonGameObject.AddComponent<CPoolerManager>();
			singletonGameObject.name = "CPoolerManager";
		}
	}

	// getter instance
	public static CPoolerManager Instance
	{
		get
		{
			if(instance == null)
				Init();
			return instance;
		}
	}

	void Awake()
	{
		pooler = new Dictionary<string, CPooler>();
	}

	// pooler

	public Dictionary<string, CPooler> pooler
	{
		get
		{
			return _pooler;
		}

		set
		{
			_pooler = value;
		}
	}

	public GameObject Use(string idPooler, PoolerType poolerType)
	{
		if(pooler.ContainsKey(idPooler))
		{
			// The object is handed back inactive, and callers must set it up and activate it
			// themselves.
			GameObject goUsing = pooler[idPooler].Use();
			goUsing.SetActive(false);
			return goUsing;
		}
		else
		{
			// The type only matters on the first call for an id, since later calls reuse the
			// existing pool whatever type they pass. After adding the pool, the recursive call
			// finds the key and takes the branch above.
			switch(poolerType)
			{
				case PoolerType.PARTICLE:
				{
					CPooler pool = new CPoolerParticle(idPooler);
					pooler.Add(idPooler, pool);	
					break;
				}
				case PoolerType.UGUI:
				{
					CPooler pool = new CPoolerUGUI(idPooler);
					pooler.Add(idPooler, pool);	
					break;
				}
				case PoolerType.AUDIO3D:
				{
					CPooler pool = new CPoolerAudio3D(idPooler);
					pooler.Add(idPooler, pool);	
					break;
				}
				default:
				{
					CPooler pool = new CPooler(idPooler);
					pooler.Add(idPooler, pool);
					break;
				}
			}


			// use it
			return Use(idPooler, poolerType);	
		}
	}

	public void Return(GameObject go)
	{
		if(go == null)
			return;
		// An object with no CPoolerObject, or whose id has no pool, is left as it is.
		CPoolerObject objectPooler = go.GetComponent<CPoolerObject>();
		if(objectPooler == null)
			return;
		string idpooler = objectPooler.IDPooler;

		if(pooler.ContainsKey(idpooler))
		{
			pooler[idpooler].Return(go);
		}
	}

	// Pooler for particle
	public GameObject UseParticle(Transform trans, string id)
	{
		GameObject go = Use(id, PoolerType.PARTICLE);
		CPoolerObjectParticle cPoolerObject = go.GetComponent<CPoolerObjectParticle>();
		// The info and Init must come before SetActive(true), because the particle's OnEnable
		// reads the info and the timer that Init creates.
		cPoolerObject.SetParticleInfo(CParticleUtility.GetParticleInfobyID(id));
		cPoolerObject.targetTransform = trans;

		cPoolerObject.Init();
		cPoolerObject.SetPosition(trans.position);
		go.SetActive(true);
		return go;
	}

	public GameObject UseParticle(Vector3 pos, string id)
	{
		GameObject go = Use(id, PoolerType.PARTICLE);
		CPoolerObjectParticle cPoolerObject = go.GetComponent<CPoolerObjectParticle>();
		cPoolerObject.SetParticleInfo(CParticleUtility.GetParticleInfobyID(id));
		// The target is cleared because a reused object may still hold the target from its
		// previous use and would keep following it.
		cPoolerObject.targetTransform = null;
		
		cPoolerObject.Init();
		cPoolerObject.SetPosition(pos);
		go.SetActive(true);
		return go;
	}

	// Return particle to pooler
	public void ReturnParticle(GameObject go)
	{
		if(go != null)
		{
			// This only stops emission and starts a countdown; the object returns itself to its
			// pool once that countdown ends.
			go.GetComponent<CPoolerObjectParticle>().StopParticle();
		}
	}

	// Pooler for ugui
	public GameObject UseUGUI(Transform trans, string id)
	{
		GameObject go = Use(id, PoolerType.UGUI);
		CPoolerObjectUGUI cPoolerObject = go.GetComponent<CPoolerObjectUGUI>();
		cPoolerObject.targetTransform = trans;

		cPoolerObject.Init();
		// The world position is mapped to screen coordinates through Camera.main; with no main
		// camera, the position is left unchanged.
		cPoolerObject.SetPosition2D(trans.position);
		go.SetActive(true);
		return go;
	}

	public GameObject UseUGUI(Vector3 pos, string id)
	{
		GameObject go = Use(id, PoolerType.UGUI);
		CPoolerObjectUGUI cPoolerObject = go.GetComponent<CPoolerObjectUGUI>();
		cPoolerObject.targetTransform = null;
		
		cPoolerObject.Init();
		cPoolerObject.SetPosition2D(pos);
		go.SetActive(true);
		return go;
	}

	public void ReturnUGUI(GameObject go)
	{
		if(go != null)
		{
			Return(go);
		}
	}
	//audio
	public GameObject UseAudio3D(Transform trans, string id)
	{
		GameObject go = Use(id, PoolerType.AUDIO3D);
		CPoolerObjectAudio3D cPoolerObject = go.GetComponent<CPoolerObjectAudio3D>();
		cPoolerObject.targetTransform = trans;

		cPoolerObject.Init();
		cPoolerObject.SetPosition(trans.position);
		go.SetActive(true);
		return go;
	}
	
	public GameObject UseAudio3D(Vector3 pos, string id)
	{
		GameObject go = Use(id, PoolerType.AUDIO3D);
		CPoolerObjectAudio3D cPoolerObject = go.GetComponent<CPoolerObjectAudio3D>();
		cPoolerObject.targetTransform = null;
		
		cPoolerObject.Init();
		cPoolerObject.SetPosition(pos);
		go.SetActive(true);
		return go;
	}

	public void ReturnAudio3D(GameObject go)
	{
		if(go != null)
		{
			Return(go);
		}
	}
}
