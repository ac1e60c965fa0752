/*
 * Opens the tutorial screen with its data while its animator state is active, and can freeze time
 * for that span. On exit it closes the screen and restarts time only if this behaviour stopped it
 * on entry.
 */
using UnityEngine;

public class TutorialState : StateMachineBehaviour
{
	public TutorialScreenData data;

	public bool stopTime;

	private bool timeStoped;

	public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
	{
		Singleton<TutorialScreen>.GetInstance().Open(data);
		if (stopTime)
		{
			Singleton<TimeScaleHandler>.GetInstance().StopTime();
			timeStoped = true;
		}
		base.OnStateEnter(animator, stateInfo, layerIndex);
	}

	public override void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
	{
		Singleton<TutorialScreen>.GetInstance().Close();
		if (stopTime && timeStoped)
		{
			Singleton<TimeScaleHandler>.GetInstance().StartTime();
			timeStoped = false;
		}
		base.OnStateExit(animator, stateInfo, layerIndex);
	}
}
