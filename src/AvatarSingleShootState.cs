/*
 * One-shot state. Start plays the Shooting clip only if cadency has passed since the last shot,
 * and Begin then spawns the bullet when going forward. Going forward it ends once the clip has run
 * its length and the shot was released; going backward it ends when layer 0 leaves the Shooting
 * state.
 */
using UnityEngine;

public class AvatarSingleShootState : AvatarShootState {
	private static int shootingHash = Animator.StringToHash("Shooting");
	private static int speedHash = Animator.StringToHash("Speed");

	bool forceStay;
	float lastShootTime = 0;
	float animationTime;
	float stateTime;
	bool shooted;

	public AvatarSingleShootState(Avatar parentAvatar) : base(parentAvatar) {}

	public override void Start(bool forward)
	{
		// With cadency 0.5 and a last shot at 3.0 s, a new shot needs Time.time above 3.5.
		// Otherwise shooted is false and ForwardDone cannot pass in this run.
		if(avatarShooter && lastShootTime + avatarShooter.shooterSettings.cadency < Time.time)
		{
            animator.Play(shootingHash, 0, forward ? 0.0f : 1.0f);
            animator.SetFloat(speedHash, forward ? 1.0f : -1.0f);
			shooted = true;
		}
		else
		{
			shooted = false;
		}
		forceStay = true;
		stateTime = 0;
		base.Start(forward);
	} 
	
	public override void Begin()
	{
		if(forward && shooted)
		{
			lastShootTime = Time.time;
			avatarShooter.SpawnBullet();
			if(recorder.IsRecordingBegins())
			{
				recorder.RegisterAction(() => {avatar.Shoot(.333f);}, AvatarRecorder.ActionClass.Begin);
			}
		}
	}

	public override void Update()
	{
		stateTime += Time.deltaTime;

		if(animator.GetCurrentAnimatorStateInfo(0).shortNameHash == shootingHash && forceStay)
		{
			forceStay = false;
			animationTime = animator.GetCurrentAnimatorStateInfo(0).length;
		}
	}

	public override void End()
	{
		if(shooted && recorder.IsRecordingEnds())
		{
			recorder.RegisterAction(() => {avatar.Shoot(.333f);}, AvatarRecorder.ActionClass.End);
		}
	}

	public override void Rewind()
	{
		animator.SetFloat(speedHash, -1);
	}

	public override bool ForwardDone()
	{
		return !forceStay && stateTime >= animationTime && shooted && endShoot;
	}

	public override bool BackwardDone()
	{
		return !forceStay && animator.GetCurrentAnimatorStateInfo(0).shortNameHash != shootingHash;
	}
}
