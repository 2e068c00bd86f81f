/*
 * Builds one pool of particle effects for a single prefab id. The constructor hangs Free and
 * Occupied containers under a shared PoolerParticle root, found by name or created. InitNewPooler
 * instantiates the prefab from Resources under Prefabs/Particles and places the copy in the
 * Occupied container.
 */
using UnityEngine;

public class CPoolerParticle : CPooler {

	public CPoolerParticle(string idPooler)
	:base(idPooler){
		GameObject goPooler;
		if(GameObject.Find("PoolerParticle") == null)
		{
			goPooler = new GameObject("PoolerParticle");
			goPooler.transform.localPosition = Vector3.zero;
			goPooler.transform.localScale = Vector3.one;
		}else
		{
			goPooler = GameObject.Find("PoolerParticle");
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

	#region implemented abstract members of CPooler

	public override GameObject InitNewPooler (string idPooler)
	{
		try {
			// The copy is deactivated so it stays hidden until a caller finishes setup and
			// activates it; a missing prefab or any other exception is logged and yields null.
			GameObject goPref = Instantiate(Resources.Load("Prefabs/Particles/" + idPooler)) as GameObject;
			goPref.SetActive (false);
			goPref.name = idPooler;
			goPref.transform.SetParent (rootPoolerOccupied.transform, false);
			// The effect component is added only when the prefab lacks one, so a component already
			// configured on the prefab is kept.
			if (goPref.GetComponent<CPoolerObjectParticle> () == null) {
				goPref.AddComponent<CPoolerObjectParticle> ();
			}
			// The id lets CPoolerManager.Return find this pool again.
			goPref.GetComponent<CPoolerObjectParticle> ().IDPooler = idPooler;
			goPref.GetComponent<CPoolerObjectParticle> ().poolerType = CPoolerManager.PoolerType.PARTICLE;
			poolerOccupied.Add (goPref);
			return goPref;
		} catch (System.Exception e) {
			Debug.LogError (idPooler + "\n" + e);
			return null;
		}
	}

	#endregion

}
