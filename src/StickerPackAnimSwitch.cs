/*
 * Animator state behaviour: on entering its state it enables the pack's gyro rotation and shader
 * shifter and marks the pack art ready to open. Once the state's normalized time reaches 1, it
 * disables the Animator.
 */
using UnityEngine;

public class StickerPackAnimSwitch : StateMachineBehaviour
{
	public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
	{
		StickerPackGyroRotation component = animator.GetComponent<StickerPackGyroRotation>();
		StickerPackShaderShifter component2 = animator.GetComponent<StickerPackShaderShifter>();
		if (component != null)
		{
			component.enabled = true;
		}
		if (component2 != null)
		{
			component2.enabled = true;
		}
		StickerPackArt component3 = animator.GetComponent<StickerPackArt>();
		if (component3 != null)
		{
			component3.SetReadyToOpen();
		}
	}

	public override void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
	{
		if (stateInfo.normalizedTime >= 1f)
		{
			animator.enabled = false;
		}
	}
}
