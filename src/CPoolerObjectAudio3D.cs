/*
 * Pooled 3D sound that follows its target and returns itself through the manager once its
 * AudioSource has stopped with playback time at zero.
 */
using UnityEngine;

public class CPoolerObjectAudio3D : CPoolerObject {

	private AudioSource audioSourcePooler;

	public override void Init ()
	{
		base.Init ();
		audioSourcePooler = gameObject.GetComponent<AudioSource>();
	}

	public override void UpdatePoolerObject ()
	{
		base.UpdatePoolerObject ();
		
		if (!audioSourcePooler.isPlaying && audioSourcePooler.time == 0f) {
			CPoolerManager.Instance.ReturnAudio3D(this.gameObject);
		}
	}

}
