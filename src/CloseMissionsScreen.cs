/*
 * On entering its Animator state, finds a MissionsScreen under the UIWidgetMaker singleton and, if
 * there is one, destroys it through its ScreenController.
 */
using UnityEngine;

public class CloseMissionsScreen : StateMachineBehaviour {

	public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) {
		MissionsScreen ms = Singleton<UIWidgetMaker>.GetInstance().GetComponentInChildren<MissionsScreen>();
		if(ms != null) {
			ms.GetComponent<ScreenController>().Destroy();
		}
	}
}
