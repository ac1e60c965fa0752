/*
 * Sends the category, action, label and value set in the inspector as one analytics event each
 * time the animator enters the state carrying this behaviour.
 */
using TaldeDex;
using UnityEngine;
using UnityEngine.Assertions;

public class GamePlayAnalyticsEvent : StateMachineBehaviour {
	[SerializeField]
	private string category;
	[SerializeField]
	private string action;
	[SerializeField]
	private string label;
	[SerializeField]
	private long value;

	public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) {
		Services.GetInstance().GetAnalytics().SendEvent(category, action, label, value);
	}

}
