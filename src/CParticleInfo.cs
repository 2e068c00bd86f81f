using UnityEngine;

/// <summary>
/// How a pooled effect plays: whether it loops, how long it lives after it stops emitting, the ids
/// that follow it (comma-separated, empty for none), whether it turns with its target, and its
/// local offset.
/// </summary>
public class CParticleInfo
{
	public bool isLoop;
	public float duration;
	public string nextParticle = string.Empty;
	public bool isRotate;
	public Vector3 offsetPosition;
}
