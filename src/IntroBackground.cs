/*
 * Reports whether the intro has finished, meaning layer 0 of the Animator is in the Idle state;
 * the Animator is looked up on the first call.
 */
using UnityEngine;
public class IntroBackground : Singleton<IntroBackground>
{
	private Animator animator;

	private static int idleStateHash = Animator.StringToHash("Idle");

	public bool IntroAnimationCompleted()
	{
		if (animator == null)
		{
			animator = GetComponent<Animator>();
		}
		return animator.GetCurrentAnimatorStateInfo(0).shortNameHash == idleStateHash;
	}
}
