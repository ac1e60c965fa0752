/*
 * Resting move-layer state that never ends itself. Each Update returns layer 1 to the Idle clip
 * once its current clip has played through.
 */
using UnityEngine;

public class AvatarMoveIdleState : AvatarBaseState {
	/// <summary>
	/// IDLE is a compile-time constant, so it already has its value here even though it is declared
	/// below.
	/// </summary>
	private static int idleHash = Animator.StringToHash(IDLE);
	private const string IDLE = "Idle";

	private AnimatorStateInfo stateInfo;

	public AvatarMoveIdleState(Avatar parentAvatar) : base(parentAvatar) {}

	public override void Begin()
	{
	}

	public override void Update()
	{
		stateInfo = animator.GetCurrentAnimatorStateInfo(1);
		if(stateInfo.normalizedTime >= 1f && !stateInfo.IsName(IDLE))
		{
			animator.Play(idleHash, 1);
		}
	}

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
		return Avatar.StateLayer.Move;
	}
}
