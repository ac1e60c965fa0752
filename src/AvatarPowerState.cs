/*
 * Charge-and-release shot on the shoot layer. While the charge is not full, Update adds elapsed
 * time to chargeTime (subtracting it when running backward), using unscaled time during three
 * tutorial steps. For the player, a release (endPower) past powerTimeout times powerTimeHalfRatio
 * fires: full power beyond powerTimeRatio and half power otherwise, recorded as EndPower(1) or
 * EndPower(2), with optional slow motion. Other avatars act on forcePowerResult instead. Going
 * forward the state finishes after powerCooldown has passed since the shot, or at once if nothing
 * was shot; going backward it finishes when chargeTime returns to zero.
 */
using UnityEngine;

public class AvatarPowerState : AvatarBaseState {

	private static int chargingHash = Animator.StringToHash("Charging");
	private static int megaShootHash = Animator.StringToHash("MegaShoot");

	//Tutorial hashes
	private static int holdTapSuperShootHash = Animator.StringToHash("HoldTapSuperShoot");
	private static int chargeSuperShootHash = Animator.StringToHash("ChargeSuperShoot");
	private static int releaseSuperShootHash = Animator.StringToHash("ReleaseSuperShoot");

	private static int startSuperShootHash = Animator.StringToHash("SuperShootStart");
	private static int chargedSuperShoot = Animator.StringToHash("SuperShootCharged");
	private static int releaseSuperShoot = Animator.StringToHash("SuperShootRelease");
	private static int canceledSuperShoot = Animator.StringToHash("SuperShootCanceled");

	private Camera camera;
	private PowerBar powerBar;
	private AvatarShooter avatarShooter;

	private float chargeTime = 0.0f;
	private float shootTime = 0.0f;
	private bool shoot = false;
	private bool fullyCharged = false;

	public bool endPower = false;
	public int forcePowerResult = 0;

	public AvatarPowerState(Avatar parentAvatar) : base(parentAvatar) 
	{
		// Requires the CameraManager and PowerBar singletons at construction; the bar's maximum is
		// the shooter's power timeout.
		camera = Singleton<CameraManager>.GetInstance().GetComponentInChildren<Camera>();
		avatarShooter = avatar.GetComponent<AvatarShooter>();
		powerBar = Singleton<PowerBar>.GetInstance();

		powerBar.maxTime = avatarShooter.shooterSettings.powerTimeout;
	}
	
	public override void Start(bool forward)
	{
		base.Start(forward);
		animator.SetBool(chargingHash, true);
		if(avatar.isPlayerControlled)
		{
			powerBar.time = 0;
			powerBar.Show();
			UpdatePowerBarPosition();
			Singleton<TutorialManager>.GetInstance().SetTrigger(startSuperShootHash);
		}
		// Cleared after base.Start, so a release flag left over from the previous run never
		// reaches this run's updates.
		endPower = false;
	} 

	public override void Begin()
	{
		shootTime = 0.0f;
		chargeTime = 0.0f;
		shoot = false;
		recorder.RegisterAction(() => {avatar.Power();}, AvatarRecorder.ActionClass.Begin);

	}

	public override void Update()
	{
		if(!fullyCharged)
		{
			if(avatar.isPlayerControlled && 
				(Singleton<TutorialManager>.GetInstance().GetState() == holdTapSuperShootHash || 
				 Singleton<TutorialManager>.GetInstance().GetState() == chargeSuperShootHash || 
				 Singleton<TutorialManager>.GetInstance().GetState() == releaseSuperShootHash))
			{
				chargeTime += Time.unscaledDeltaTime * (forward ? 1.0f : -1.0f);
			}
			else
			{
				chargeTime += Time.deltaTime * (forward ? 1.0f : -1.0f);
			}
		}

		if(avatar.isPlayerControlled)
		{
			// Reaching the timeout freezes chargeTime, because later updates skip accumulation
			// while fullyCharged is set.
			if(chargeTime >= avatarShooter.shooterSettings.powerTimeout && !shoot && !fullyCharged)
			{
				fullyCharged = true;
			}

			// For example, a 2 s timeout with a half ratio of 0.25 means a release before 0.5 s of
			// charge fires nothing, and ForwardDone then ends the state without a shot.
			if(endPower && !shoot && chargeTime > avatarShooter.shooterSettings.powerTimeout * avatarShooter.shooterSettings.powerTimeHalfRatio)
			{
				shoot = true;
				shootTime = chargeTime;
				Singleton<CameraManager>.GetInstance().ExplotionShakeCamera(false);

				if(chargeTime > avatarShooter.shooterSettings.powerTimeout * avatarShooter.shooterSettings.powerTimeRatio)
				{
					recorder.RegisterAction(() => {avatar.EndPower(1);}, AvatarRecorder.ActionClass.Begin);
					avatarShooter.SpawnPower();

					if(avatarShooter.shooterSettings.fullPowerSlowdownTime > 0.0f)
					{
						Singleton<TimeScaleHandler>.GetInstance().SlowPace(avatarShooter.shooterSettings.fullPowerSlowdownFactor, avatarShooter.shooterSettings.fullPowerSlowdownTime);
					}
				}
				else
				{
					recorder.RegisterAction(() => {avatar.EndPower(2);}, AvatarRecorder.ActionClass.Begin);
					if(Singleton<TutorialManager>.GetInstance().GetState() != chargeSuperShootHash)
					{
						avatarShooter.SpawnHalfPower();
					}
					else
					{
						Singleton<TutorialManager>.GetInstance().SetTrigger(canceledSuperShoot);
					}

					if(avatarShooter.shooterSettings.fullPowerSlowdownTime > 0.0f)
					{
						Singleton<TimeScaleHandler>.GetInstance().SlowPace(avatarShooter.shooterSettings.halfPowerSlowdownFactor, avatarShooter.shooterSettings.halfPowerSlowdownTime);
					}
				}
				animator.SetTrigger(megaShootHash);
				powerBar.Hide();
				fullyCharged = false;
			}
			powerBar.time = chargeTime;
			UpdatePowerBarPosition();
		}
		else
		{
			if(endPower && !shoot)
			{
				// Case 0 kills the avatar and leaves shoot false, so ForwardDone passes at once.
				// Cases 1 and 2 spawn a full or half shot, and any other value does nothing.
				shootTime = chargeTime;
				switch (forcePowerResult)
				{
				case 0:
					shoot = false;
					avatar.Die(forward, avatar.gameObject);
					break;
				case 1:
					shoot = true;
					avatarShooter.SpawnPower();
					break;
				case 2:
					shoot = true;
					if(Singleton<TutorialManager>.GetInstance().GetState() != chargeSuperShootHash)
					{
						avatarShooter.SpawnHalfPower();
					}
					else
					{
						Singleton<TutorialManager>.GetInstance().SetTrigger(canceledSuperShoot);
					}
					break;
				default:
					break;
				}
				fullyCharged = false;
			}
		}

		// Runs for every avatar and in either direction, so the tutorial triggers fire whenever
		// the charge passes the full-power threshold.
		if(chargeTime > avatarShooter.shooterSettings.powerTimeout * avatarShooter.shooterSettings.powerTimeRatio)
		{
			Singleton<TutorialManager>.GetInstance().SetTrigger(chargedSuperShoot);
			if (endPower)
			{
				Singleton<TutorialManager>.GetInstance().SetTrigger(releaseSuperShoot);
			}
		}
	}

	public override void End()
	{		
		recorder.RegisterAction(() => {avatar.Power();}, AvatarRecorder.ActionClass.End);
	}

	/// <summary>
	/// Hides the bar and clears Charging before base.Stop runs End or Begin.
	/// </summary>
	public override void Stop()
	{
		if(avatar.isPlayerControlled)
		{
			powerBar.Hide();
		}
		animator.SetBool(chargingHash, false);
		base.Stop();
	}

	public override void Rewind()
	{

	}

	public override bool ForwardDone()
	{
		// A shot at chargeTime 1.5 with a cooldown of 0.5 ends the state once chargeTime exceeds
		// 2.0. chargeTime keeps growing after the shot because fullyCharged is reset then.
		return endPower && (!shoot || chargeTime > (shootTime + avatarShooter.shooterSettings.powerCooldown));
	}

	public override bool BackwardDone()
	{
		return chargeTime <= 0.0f;
	}

	public override AvatarBaseState GetNextState()
	{
		return avatar.shootIdleState;
	}

	public override Avatar.StateLayer GetStateLayer()
	{
		return Avatar.StateLayer.Shoot;
	}

	public override void OnDestroy()
	{
		// Equals(null) also covers a destroyed PowerBar.
		if(avatar.isPlayerControlled && powerBar != null && !powerBar.Equals(null))
		{
			powerBar.Hide();
		}
		base.OnDestroy();
	}

	void UpdatePowerBarPosition()
	{
		// Converts the bar anchor's world position to viewport coordinates so the bar follows the
		// avatar on screen.
		Vector3 power_position = camera.WorldToViewportPoint(avatarShooter.powerBarTransform.position);
		powerBar.UpdatePosition(power_position);
	}
}
