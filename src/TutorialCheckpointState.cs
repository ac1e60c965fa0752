/*
 * Records its checkpoint in the tutorial manager on state entry; SetState jumps the animator
 * straight to the state named after that checkpoint.
 */
using UnityEngine;

public class TutorialCheckpointState : StateMachineBehaviour
{
	public string checkpoint = string.Empty;

	public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
	{
		Singleton<TutorialManager>.GetInstance().ReachCheckpoint(checkpoint);
		base.OnStateEnter(animator, stateInfo, layerIndex);
	}

	public virtual void SetState(Animator animator)
	{
		animator.Play(checkpoint);
	}
}
