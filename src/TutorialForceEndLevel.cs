/*
 * On entering its animator state, forces the last tutorial level to count as completed.
 */
using UnityEngine;

public class TutorialForceEndLevel : StateMachineBehaviour
{
	public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
	{
		EndLevelTransition.ForceCompleteLastTutorialLevel();
		base.OnStateEnter(animator, stateInfo, layerIndex);
	}
}
