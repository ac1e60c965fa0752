/*
 * Clears the tutorial manager's recorded triggers and string integers when its animator state
 * exits, and on entry can first hide the tutorial screen's additional objects.
 */
using UnityEngine;

public class ResetTutorialAllTriggers : StateMachineBehaviour
{
	public bool resetAdditionalObjects;

	public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
	{
		if (resetAdditionalObjects)
		{
			Singleton<TutorialScreen>.GetInstance().ResetAdditionalObjects();
		}
		base.OnStateExit(animator, stateInfo, layerIndex);
	}

	public override void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
	{
		Singleton<TutorialManager>.GetInstance().ResetAllTriggers();
		base.OnStateExit(animator, stateInfo, layerIndex);
	}
}
