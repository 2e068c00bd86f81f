/*
 * Pooled UI element whose Init and per-frame update only call the base object.
 */
using UnityEngine;

public class CPoolerObjectUGUI : CPoolerObject
{
	#region implemented abstract members of CPoolerObject
	
	public override void Init ()
	{
		base.Init ();
	}
	
	public override void UpdatePoolerObject ()
	{
		base.UpdatePoolerObject ();
	}
	#endregion
}
