/*
 * Shared base for move-layer states. It holds the animator hashes and the public translation,
 * speed and interrupt settings, and it returns to the move idle state when done.
 */
using UnityEngine;

public abstract class AvatarMoveState : AvatarBaseState {
	
	protected static int horizontalMoveHash = Animator.StringToHash("HorizontalMove");
	protected static int verticalMoveHash = Animator.StringToHash("VerticalMove");
	
	protected static int horizontalMoveReverseHash = Animator.StringToHash("HorizontalMoveReverse");
	protected static int verticalMoveReverseHash = Animator.StringToHash("VerticalMoveReverse");

	protected static int speedHash = Animator.StringToHash("Speed");
		

	public AvatarMoveState(Avatar parentAvatar) : base(parentAvatar) {}
	protected Vector3 workingTranslation;
	protected float workingSpeed;

	public Vector3 translation;
	public float speed;
	public bool interrupt;

	/// <summary>
	/// Snapshots translation and speed into working fields and clears interrupt, so later writes to
	/// the public fields do not change these copies.
	/// </summary>
	protected virtual void LoadConfig()
	{
		interrupt = false;
		workingTranslation = translation;
		workingSpeed = speed;
	}

	public override void Rewind()
	{
		animator.SetFloat(speedHash, -1);
	}

	public override AvatarBaseState GetNextState()
	{
		return avatar.moveIdleState;
	}
	
	public override Avatar.StateLayer GetStateLayer()
	{
		return Avatar.StateLayer.Move;
	}
}
