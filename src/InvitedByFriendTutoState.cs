/*
 * On entering its Animator state, hands out the invited-by-friend viral packs through the
 * ViralPackSituationMng singleton.
 */
using UnityEngine;

public class InvitedByFriendTutoState : StateMachineBehaviour {

	override public void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) {
		Singleton<ViralPackSituationMng>.GetInstance().GiveInvitedViralPacks();
		base.OnStateExit(animator, stateInfo, layerIndex);
	}
}
