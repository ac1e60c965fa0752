/*
 * Final life-layer state. Begin plays the Dead clip on layer 2 from its start going forward or
 * from its end going backward, with Speed set to 1 or -1. Both done tests return false, so it
 * never switches itself. Going forward it raises the player-death or the sleeping event, depending
 * on who controls the avatar.
 */
using UnityEngine;

public class AvatarDeathState : AvatarBaseState {

	private static int deadHash = Animator.StringToHash("Dead");
	private static int speedHash = Animator.StringToHash("Speed");

	public AvatarDeathState(Avatar parentAvatar) : base(parentAvatar) {}

	public override void Begin()
	{
		animator.Play(deadHash, 2, forward ? 0.0f : 1.0f);
		animator.SetFloat(speedHash, forward ? 1.0f : -1.0f);
		if(forward)
		{
			if(avatar.isPlayerControlled)
			{
				EventDispatcher.PlayerDie();
			}
			if(avatar.isRecorderControlled)
			{
				EventDispatcher.WakeableSleeps(avatar);
			}
		}
	}

	public override void Update() {}

	public override void End() {}

	public override void Rewind()
	{
		animator.SetFloat(speedHash, -1);
	}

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
