/*
 * Multi-shot with a magazine of two. After two shots, the next due Fire plays the Reload clip
 * instead of spawning a bullet.
 */
using UnityEngine;

public class AvatarMultiShootWithReloadState : AvatarMultiShootState {

	private static int reloadHash = Animator.StringToHash("Reload");

	private int ammoCounter = 0;
	private int ammo = 2;
	private float reloadRelativeExtraTime = 0.5f;

	public AvatarMultiShootWithReloadState(Avatar parentAvatar) : base(parentAvatar) 
	{

	}

	protected override void Fire()
	{
		if(ammoCounter < ammo)
		{
			ammoCounter ++;
			base.Fire();
		}
		else
		{
			Reload();
		}
	}

	void Reload()
	{
		animator.Play(reloadHash, 0, forward ? 0.0f : 1.0f);
		ammoCounter = 0;
		lastShootTime = Time.time;
		// A negative fireTime adds half a cadency of waiting; cadency 0.6 starts the timer at
		// -0.3.
		fireTime = -(avatarShooter.shooterSettings.cadency * reloadRelativeExtraTime);
	}
}
