/*
 * Raises the main-tutorial-ended event when its Animator state is entered.
 */
using UnityEngine;

public class MainTutoCompleted : StateMachineBehaviour {

	public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) {
		EventDispatcher.MainTutorialEnded();
	}
}
