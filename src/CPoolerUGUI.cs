using UnityEngine;

/// <summary>
/// UI pool for one id. All UI pools share the "PoolerUGUI" root, and each id gets its own
/// Free and Occupied child roots.
/// </summary>
public class CPoolerUGUI : CPooler
{
	public CPoolerUGUI(string idPooler)
	: base(idPooler){
		GameObject goPooler;
		if(GameObject.Find("PoolerUGUI") == null)
		{
			goPooler = new GameObject("PoolerUGUI");
			goPooler.transform.localPosition = Vector3.zero;
			goPooler.transform.localScale = Vector3.one;
		}else
		{
			goPooler = GameObject.Find("PoolerUGUI");
		}
		
		GameObject go = new GameObject(idPooler + "Free");
		go.transform.SetParent(goPooler.transform,false);
		go.transform.localPosition = Vector3.zero;
		go.transform.localScale = Vector3.one;
		rootPoolerFree = go;
		
		GameObject go1 = new GameObject(idPooler + "Occupied");
		go1.transform.SetParent(goPooler.transform,false);
		go1.transform.localPosition = Vector3.zero;
		go1.transform.localScale = Vector3.one;
		rootPoolerOccupied = go1;
		
		Transform tf;
		int childCount = rootPoolerFree.transform.childCount;
		for(int i = 0; i < childCount; i++)
		{
			tf = rootPoolerFree.transform.GetChild(i);
			poolerFree.Add(tf.gameObject);
		}
		
		childCount = rootPoolerOccupied.transform.childCount;
		
		for(int i = 0; i < childCount; i++)
		{
			tf = rootPoolerOccupied.transform.GetChild(i);
			poolerOccupied.Add(tf.gameObject);
		}
	}

	public override GameObject InitNewPooler (string idPooler)
	{
		try {
			// A missing prefab under Resources/Prefabs/UGUI makes Instantiate throw; the catch
			// logs the id and returns null.
			GameObject goPref = Instantiate(Resources.Load("Prefabs/UGUI/" + idPooler)) as GameObject;
			goPref.SetActive (false);
			goPref.name = idPooler;
			// A new instance counts as in use at once, so it goes under the occupied root and into
			// the occupied list.
			goPref.transform.SetParent (rootPoolerOccupied.transform, false);
			if (goPref.GetComponent<CPoolerObjectUGUI> () == null) {
				goPref.AddComponent<CPoolerObjectUGUI> ();
			}
			goPref.GetComponent<CPoolerObjectUGUI> ().IDPooler = idPooler;
			goPref.GetComponent<CPoolerObjectUGUI> ().poolerType = CPoolerManager.PoolerType.UGUI;
			poolerOccupied.Add (goPref);
			return goPref;
		} catch (System.Exception e) {
			Debug.LogError (idPooler + "\n" + e);
			return null;
		}
	}

}
