/*
 * Plays the dying clip, or its reverse clip when rewinding, on layer 2 of the life layer and
 * counts down that clip's length. When the countdown reaches zero it switches to the death state
 * going forward, or back to the life idle state going backward. Recorded actions replay Die(true)
 * at the beginning and Die(false) at the end.
 */
using UnityEngine;

public class AvatarDyingState : AvatarBaseState {
	private static int dyingHash = Animator.StringToHash("Dying");
	private static int dyingReverseHash = Animator.StringToHash("DyingReverse");
	private static int speedHash = Animator.StringToHash("Speed");
	float animationLength;
	bool forceStay;
	
	public AvatarDyingState(Avatar parentAvatar) : base(parentAvatar) {}

	public override void Start(bool forward)
	{
		// The clip is chosen before base.Start stores forward, so the parameter decides it, not
		// the field.
		animator.Play((forward ? dyingHash : dyingReverseHash), 2, 0.0f);
		animator.SetFloat(speedHash, forward ? 1.0f : -1.0f);
		forceStay = true;
		base.Start(forward);
	} 
	
	public override void Begin()
	{
		if(avatar.isPlayerControlled)
		{
			EventDispatcher.PlayerStartsFalling();
		}
		if(recorder.IsRecordingBegins())
		{
			recorder.RegisterAction(() => {avatar.Die(true, null);}, AvatarRecorder.ActionClass.Begin);
		}
	}
	
	public override void Update()
	{
		if(forceStay)
		{
			// The countdown starts from the played clip's length once layer 2 reports that state.
			// Decrements before that are overwritten.
			if(animator.GetCurrentAnimatorStateInfo(2).shortNameHash == (forward ? dyingHash : dyingReverseHash))
			{
				forceStay = false;
				animationLength = animator.GetCurrentAnimatorStateInfo(2).length;
			}
		}
		animationLength -= Time.deltaTime;
	}
	
	public override void End()
	{
		if(recorder.IsRecordingEnds())
		{
			recorder.RegisterAction(() => {avatar.Die(false, null);}, AvatarRecorder.ActionClass.End);
		}
	}
	
	public override void Rewind()
	{
		animator.SetFloat(speedHash, -1);
	}
	
	public override bool ForwardDone()
	{
		// forceStay keeps this false until the clip length is known. For example, a 1.2 s clip at
		// 60 frames per second finishes after about 72 updates.
		return !forceStay && animationLength <= 0;
	}
	
	public override bool BackwardDone()
	{
		return !forceStay && animationLength <= 0;
	}
	
	public override AvatarBaseState GetNextState()
	{
		if(forward)
		{
			return avatar.deathState;
		}
		return avatar.lifeIdleState;
	}
	
	public override Avatar.StateLayer GetStateLayer()
	{
		return Avatar.StateLayer.Life;
	}
}
