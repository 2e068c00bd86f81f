using System;
using UnityEngine;

public class CPoolerObject : MonoBehaviour {

	// ==== Unique ID [USE for Normal Class] ====
	public ushort UDID = 0;
	//id pooler, auto set
	public string IDPooler;
	/// <summary>
	/// Counter is a ushort, so after 65535 it wraps to 0 and UDIDs repeat. NextUDID and Init share
	/// it.
	/// </summary>
	public static ushort instanceCount = 0;

	// ==== Moving Pooler ====
	// Target to move GameObject to follow
	public Transform targetTransform = null;

	// Type of pooler object
	public CPoolerManager.PoolerType poolerType = CPoolerManager.PoolerType.PARTICLE;

	// ==== Unity Method ====
	void Update()
	{
		UpdatePoolerObject();
	}

	// == UDID ==
	// Get new UDID, if you want unique Instance and systematic ID
	public static ushort NextUDID
	{
		get
		{
			return ++instanceCount;
		}
	}

	// Constructor
	public virtual void Init()
	{
		UDID = ++instanceCount;
	}

	// update method
	public virtual void UpdatePoolerObject()
	{
		// Unity's bool check treats a destroyed target as false, so following stops then.
		if(targetTransform)
		{
			this.gameObject.transform.position = targetTransform.position;
		}
	}

	// set world position for object which is not UI
	public virtual void SetPosition(Vector3 pos)
	{
		transform.position = pos;
	}

// set world position for object which is UI
	public virtual void SetPosition2D(Vector3 pos)
	{
		// Without a main camera the position stays unchanged.
		if(Camera.main != null)
		{
			transform.position = Camera.main.WorldToScreenPoint(pos);
		}
	}
}
