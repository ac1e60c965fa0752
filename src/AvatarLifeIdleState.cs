/*
 * Resting life-layer state. Begin plays Idle on layer 2 and both done tests return false, so the
 * state lasts until the avatar switches the life layer elsewhere.
 */
using UnityEngine;

public class AvatarLifeIdleState : AvatarBaseState {
	private static int idleHash = Animator.StringToHash("Idle");
	public AvatarLifeIdleState(Avatar parentAvatar) : base(parentAvatar) {}

	public override void Begin()
	{
		animator.Play(idleHash, 2);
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
