/*
 * Tells the animated DescriptionBubble its exit animation has ended when this state is entered.
 */
using UnityEngine;

public class DescBubbleExitAnimation : StateMachineBehaviour
{
	public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) {
		var description = animator.GetComponent<DescriptionBubble>();
		if (description != null) {
			description.ExitAnimationEnded();
		}
	}
}
