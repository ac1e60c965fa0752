/*
 * Resting shooting state. Begin plays Idle on layer 0 and both done tests return false, so it
 * stays until the avatar switches away.
 */
using UnityEngine;

public class AvatarShootIdleState : AvatarBaseState {
	private static int idleHash = Animator.StringToHash("Idle");
	public AvatarShootIdleState(Avatar parentAvatar) : base(parentAvatar) {}

	public override void Begin()
	{
		animator.Play(idleHash, 0);
	}

	public override void Update() {}

	public override void End() {}

	public override void Rewind() {}

	public override bool ForwardDone()
	{		
		return false;
	}

	public override bool BackwardDone()
	{
		return false;
	}

	public override AvatarBaseState GetNextState()
	{
		return this;
	}

	public override Avatar.StateLayer GetStateLayer()
	{
		return Avatar.StateLayer.Life;
	}
}
