/*
 * Fires repeatedly while the shot is held. Start primes the cadency timer, and Begin and each
 * Update spawn a bullet whenever fireTime reaches shooterSettings.cadency; Fire then resets the
 * timer. The state ends once the shot is released after the burst window, or interrupted, and the
 * Shooting clip has played its full length. Recorded Begin and End actions replay Shoot and
 * EndShoot in the matching direction.
 */
using UnityEngine;

public class AvatarContinuousShootState : AvatarShootState {

	private static int shootingHash = Animator.StringToHash("Shooting");

	protected float fireTime = 0f;
	bool forceStay;
	protected float lastShootTime = 0f;
	float animationTime;
	float stateTime;
	bool shooted;

	float burstTime = 0.0f;
	float burstStartTime = 0.0f;

	public AvatarContinuousShootState(Avatar parentAvatar) : base(parentAvatar) 
	{
		burstTime = avatarShooter.shooterSettings.burstTime;
	}
	
	public override void Start(bool forward)
	{
		burstStartTime = Time.time;
		if(avatarShooter.shooterSettings.ignoreCadency)
		{
			// Ignoring cadency sets fireTime to cadency, so Begin fires at once. Otherwise the
			// time since the last shot counts: a last shot 0.2 s ago with cadency 0.5 makes the
			// first bullet wait 0.3 s.
			fireTime = avatarShooter.shooterSettings.cadency;
		}
		else
		{
			fireTime = Time.time - lastShootTime;
		}
		forceStay = true;
		stateTime = 0.0f;
		base.Start(forward);
	} 

	public override void Begin()
	{
		animator.SetBool(shootingHash, forward);
		if(forward && avatarShooter && fireTime >= avatarShooter.shooterSettings.cadency)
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
		if(endShoot &&!forward)
		{
			animator.SetBool(shootingHash, false);
		}
		if(forward && avatarShooter && fireTime >= avatarShooter.shooterSettings.cadency && !IsEndFiring())
		{
			Fire();
		}

		if(animator.GetCurrentAnimatorStateInfo(0).shortNameHash == shootingHash && forceStay)
		{
			forceStay = false;
			animationTime = animator.GetCurrentAnimatorStateInfo(0).length;
		}
	}

	public override void End()
	{
		animator.SetBool(shootingHash, !forward);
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
	}

	public override bool ForwardDone()
	{
		// forceStay stays true until Update first sees the Shooting clip on layer 0, which keeps
		// this false until animationTime is known.
		return IsEndFiring() && !forceStay && stateTime >= animationTime;
	}

	public override bool BackwardDone()
	{
		return false;
	}

	protected virtual void Fire()
	{
		lastShootTime = Time.time;
		fireTime = 0.0f;
		avatarShooter.SpawnBullet();
	}

	bool IsEndFiring()
	{
		return (endShoot && burstStartTime + burstTime < Time.time) || interruptShoot;
	}
}
