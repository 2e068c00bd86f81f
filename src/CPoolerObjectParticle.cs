/*
 * Pooled particle effect that manages its own lifetime. Enabling it starts every nested
 * ParticleSystem and, for a non-looping effect, a countdown of the configured duration. For a
 * looping effect, StopParticle starts the same countdown. When the countdown ends, the object
 * spawns any follow-up effects at its position and returns itself through CPoolerManager.
 */
using UnityEngine;

public class CPoolerObjectParticle : CPoolerObject
{
	// timer how long this object will alive
	private bool isAlive = false;
	private CTimer timer;

	private CParticleInfo particleInfo;

	#region implemented abstract members of CPoolerObject
	public override void Init ()
	{
		base.Init ();
		timer = new CTimer ();
		isAlive = true;
	}

	public override void UpdatePoolerObject ()
	{
		base.UpdatePoolerObject ();

		// A false isAlive means a countdown is running; while it is true, as after Init for a
		// looping effect, the object never returns by itself.
		if (!isAlive) {
			timer.Update (Time.deltaTime);

			if (timer.IsJustDone ()) {
				PlayNextParticle();
				CPoolerManager.Instance.Return (this.gameObject);
			}
		}
	}
	#endregion

	void OnEnable()
	{
		PreUseParticle (gameObject);
		if (!particleInfo.isLoop) {
			timer.SetCountDown (particleInfo.duration);
			isAlive = false;
		}
	}

	public void SetParticleInfo(CParticleInfo _particleInfo)
	{
		this.particleInfo = _particleInfo;
	}

	public void StopParticle()
	{
		PreReturnParticle(gameObject);
		timer.SetCountDown (particleInfo.duration);
		isAlive = false;
	}

	// Play next particle
	void PlayNextParticle()
	{
		// nextParticle is a comma-separated id list used as-is; for example, "A,B" spawns A and B
		// at this position, and an empty string spawns nothing.
		if (!particleInfo.nextParticle.Equals (string.Empty)) {
			string[] idArr = particleInfo.nextParticle.Split(',');
			for (int i = 0; i < idArr.Length; i++) {
				CPoolerManager.Instance.UseParticle(transform.position, idArr[i]);
			}
		}
	}
	public void PreUseParticle(GameObject go)
	{	
		ParticleSystem ps = go.GetComponent<ParticleSystem>();
		if (ps != null) {
			// The start rotation is the target's yaw converted to radians, so 90 degrees gives
			// about 1.571.
			if(particleInfo.isRotate && targetTransform != null)
				ps.startRotation = (targetTransform.eulerAngles.y)*Mathf.Deg2Rad;
			if(particleInfo.offsetPosition != Vector3.zero)
			{
				ps.transform.localPosition = particleInfo.offsetPosition;
			}
			ps.GetComponent<Renderer> ().enabled = true;
			ps.loop = particleInfo.isLoop;
			ps.enableEmission = true;
			ps.Play ();
		}

		//for render child
		int childCount = go.transform.childCount;
		for (int i = 0; i < childCount; i++) {
			// The same info is applied to each nested system, including the loop flag and the
			// offset.
			PreUseParticle(go.transform.GetChild(i).gameObject);
		}
	}

	public void PreReturnParticle(GameObject go)
	{
		ParticleSystem ps = go.GetComponent<ParticleSystem>();
		if (ps != null) {
			ps.enableEmission = false;
			ps.loop = false;
		}
		
		//for render child
		int childCount = go.transform.childCount;
		for (int i = 0; i < childCount; i++) {
			PreReturnParticle(go.transform.GetChild(i).gameObject);
		}
	}
	
	public void PreReturnParticleImmediate(GameObject go)
	{
		ParticleSystem ps = go.GetComponent<ParticleSystem>();
		if (ps != null) {
			ps.enableEmission = false;
			ps.loop = false;
			// Unlike PreReturnParticle, this also halts live particles and hides the renderers, so
			// the effect vanishes at once.
			ps.Stop (true);
			ps.GetComponent<Renderer> ().enabled = false;
		}
		
		//for render child
		int childCount = go.transform.childCount;
		for (int i = 0; i < childCount; i++) {
			PreReturnParticleImmediate(go.transform.GetChild(i).gameObject);
		}
	}
}
