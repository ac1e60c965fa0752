/*
 * On entering its Animator state, unlocks the FloydSelector singleton's selection timer, the
 * counterpart of the lock in DisableContinueTimerOnState.
 */
using UnityEngine;

public class EnableContinueTimerOnState : StateMachineBehaviour
{
	FloydSelector floydSelector;
	override public void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
	{
		floydSelector = Singleton<FloydSelector>.GetInstance();
		if (floydSelector != null)
		{
			floydSelector.selectionTimer.UnlockTimer();
		}
	}
}
