/*
 * Shared base for shooting states. Start clears the end and interrupt flags and snapshots pressure
 * before base.Start, and finishing always leads to the shoot idle state.
 */
using UnityEngine;

public abstract class AvatarShootState : AvatarBaseState {
	
	public AvatarShootState(Avatar parentAvatar) : base(parentAvatar) 
	{
		avatarShooter = avatar.GetComponent<AvatarShooter>();
	}

	protected AvatarShooter avatarShooter;

	public bool endShoot;
	public bool interruptShoot;
	public float pressure;
	protected float workingPressure;

	public override void Start(bool forward)
	{
		endShoot = false;
		interruptShoot = false;
		workingPressure = pressure;
		base.Start(forward);
	}

	public override AvatarBaseState GetNextState()
	{
		return avatar.shootIdleState;
	}
	
	public override Avatar.StateLayer GetStateLayer()
	{
		return Avatar.StateLayer.Shoot;
	}
}
