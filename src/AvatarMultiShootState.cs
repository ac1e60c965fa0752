/*
 * Repeating shot whose rate scales with press pressure: the interval between bullets is cadency
 * divided by pressure times MAX_SPEED. Each Fire restarts the Shooting clip on layer 0 with Speed
 * 1 or -1 and spawns a bullet, and subclasses may override Fire. The state ends when the shot is
 * released after the burst window, or interrupted, and animationTime has elapsed.
 */
using UnityEngine;

public class AvatarMultiShootState : AvatarShootState {

	private static int shootingHash = Animator.StringToHash("Shooting");
	private static int speedHash = Animator.StringToHash("Speed");

	private const float MAX_SPEED = 3.0f;

	protected float fireTime = 0f;
	bool forceStay;
	protected float lastShootTime = 0f;
	float animationTime;
	float stateTime;
	bool shooted;
	float speed;

	float burstTime = 0.0f;
	float burstStartTime = 0.0f;

	public AvatarMultiShootState(Avatar parentAvatar) : base(parentAvatar) 
	{
		burstTime = avatarShooter.shooterSettings.burstTime;
	}
	
	public override void Start(bool forward)
	{
		// base.Start runs first, so the Begin it calls sees speed, burstStartTime and fireTime as
		// the previous run left them.
		base.Start(forward);
		// With pressure 0.5, speed is 1.5, so a 0.6 s cadency fires every 0.4 s.
		speed = workingPressure * MAX_SPEED;
		burstStartTime = Time.time;
		if(avatarShooter.shooterSettings.ignoreCadency)
		{
			fireTime = avatarShooter.shooterSettings.cadency;
		}
		else
		{
			fireTime = Time.time - lastShootTime;
		}
		forceStay = true;
		stateTime = 0.0f;
	} 

	public override void Begin()
	{
		if(forward && avatarShooter && fireTime >= avatarShooter.shooterSettings.cadency / speed)
		{
			Fire();
		}
		if(recorder.IsRecordingBegins())
		{
			recorder.RegisterAction(() => {avatar.Shoot(0.333f);}, AvatarRecorder.ActionClass.Begin);
		}
		if(recorder.IsRecordingEnds())
		{
			recorder.RegisterAction(() => {avatar.EndShoot();}, AvatarRecorder.ActionClass.End);
		}
	}

	public override void Update()
	{
		fireTime += Time.deltaTime;
		stateTime += Time.deltaTime;
		
		if(forward && avatarShooter && fireTime >= avatarShooter.shooterSettings.cadency / speed && !IsEndFiring())
		{
			Fire();
		}

		// Unlike the other shooting states, this reads the clip length the first time layer 0 is
		// not in the Shooting state.
		if(animator.GetCurrentAnimatorStateInfo(0).shortNameHash != shootingHash && forceStay)
		{
			forceStay = false;
			animationTime = animator.GetCurrentAnimatorStateInfo(0).length;
		}
	}

	public override void End()
	{
		if(recorder.IsRecordingBegins())
		{
			recorder.RegisterAction(() => {avatar.EndShoot();}, AvatarRecorder.ActionClass.Begin);
		}
		if(recorder.IsRecordingEnds())
		{
			recorder.RegisterAction(() => {avatar.Shoot(0.333f);}, AvatarRecorder.ActionClass.End);
		}
	}

	public override void Rewind()
	{
		animator.SetFloat(speedHash, -1);
	}

	public override bool ForwardDone()
	{
		return IsEndFiring() && !forceStay && stateTime >= animationTime;
	}

	public override bool BackwardDone()
	{
		return false;
	}

	protected virtual void Fire()
	{
		animator.Play(shootingHash, 0, forward ? 0.0f : 1.0f);
		animator.SetFloat(speedHash, forward ? 1.0f : -1.0f);
		lastShootTime = Time.time;
		fireTime = 0.0f;
		avatarShooter.SpawnBullet();
	}

	bool IsEndFiring()
	{
		return (endShoot && burstStartTime + burstTime < Time.time) || interruptShoot;
	}
}
