/*
 * An invisible UI graphic: it clears its mesh, so nothing is drawn.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class CUGUIRectBox : Graphic 
{
	protected override void OnPopulateMesh(Mesh m)
	{
        m.Clear(false);
	}
}
