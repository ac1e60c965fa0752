using UnityEngine;

// StateMachineBehaviour to launch Wwise events while using Mecanim state machines
public class AkStateEvents : StateMachineBehaviour
{
	[SerializeField]
	string enterEvent;

	/// <summary>
	/// Fires on every entry into the state, with the range check on.
	/// </summary>
	override public void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
	{
		WwiseEventManager.SendSFXEvent(enterEvent, animator.gameObject, true);
	}
}
