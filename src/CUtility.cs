using UnityEngine;

public class CUtility
{
	/// <summary>
	/// Whether the animator's current state on layer 0 has that name.
	/// </summary>
	public static bool IsAnimation(Animator animator, string name)
	{
		return animator.GetCurrentAnimatorStateInfo(0).IsName(name);
	}
}
