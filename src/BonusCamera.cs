/*
 * Camera strategy that frames followed objects and slows time while a bonus bullet closes on a
 * bonus target. Each CalculateArea call finds the first active bonus Bullet and the first bonus
 * ShootingTarget, decides whether the bullet is in range, and switches TimeScaleHandler pace only
 * when that changes. It also stores the avatar and the range flag, which Validate reads while
 * FollowRectCalculator filters the list.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class BonusCamera : MonoBehaviour, ICameraStrategy
{
	public float distanceToFocus;
	public float slowDown;
	private Camera localCamera;
	/// <summary>
	/// Returned as an empty area when there is no controlled avatar.
	/// </summary>
	private static Rect nullRect = new Rect();
	private TimeScaleHandler timeHandler;
	private FollowRectCalculator.Validator validator;
	private Predicate<Followable> bonusBulletMatcher;
	private Predicate<Followable> bonusTargetMatcher;
	private bool inRangeBefore = false;
	private GameObject controlledAvatar;
	private bool bulletInRange;

	private void Start()
	{
		localCamera = GetComponentInChildren<Camera>();
		timeHandler = Singleton<TimeScaleHandler>.GetInstance();
		validator = new FollowRectCalculator.Validator(Validate);
		bonusBulletMatcher = new Predicate<Followable>(IsBonusBullet);
		bonusTargetMatcher = new Predicate<Followable>(IsBonusTarget);
		inRangeBefore = false;
	}

	public CameraManager.CameraStrategyType CameraStrategyType()
	{
		return CameraManager.CameraStrategyType.CameraAnchors;
	}
	public void UpdateCamera()
	{
	}

	public Rect CalculateArea(GameObject controlledAvatar, List<Followable> objectsToFollow)
	{
		if (controlledAvatar == null)
		{
			return nullRect;
		}
		Followable foundBullet = objectsToFollow.Find(bonusBulletMatcher);
		Followable foundTarget = objectsToFollow.Find(bonusTargetMatcher);
		bool newRange = false;
		if (foundBullet && foundTarget)
		{
			// With distanceToFocus 30, target z 100 and bullet z 85, the distance is 100 + 10 - 85
			// = 25, inside [0, 30). A bullet past z 110 gives a negative distance and is out of
			// range.
			float distance = foundTarget.parentObject.transform.position.z + distanceToFocus / 3 - foundBullet.parentObject.transform.position.z;
			newRange = (distance < distanceToFocus && distance >= 0);
		}
		// Only transitions change pace: SlowPace fires once on entering range and NormalPace once
		// on leaving it.
		if (newRange && !inRangeBefore)
		{
			timeHandler.SlowPace(slowDown);
		}
		if (!newRange && inRangeBefore)
		{
			timeHandler.NormalPace();
		}
		inRangeBefore = newRange;
		this.controlledAvatar = controlledAvatar;
		bulletInRange = newRange;
		return FollowRectCalculator.CalculateFollowRect(objectsToFollow, localCamera, validator);
	}

	bool Validate(Followable followable)
	{
		bool ret = true;
		// Bonus followables always pass. Any other kind passes only while no bullet is in range,
		// and only if it is the controlled avatar.
		ret &= (!(followable.kind != Followable.Kind.Bonus && bulletInRange));
		ret &= (!(followable.kind != Followable.Kind.Bonus && followable.parentObject != controlledAvatar));
		return ret;
	}

	public void Activate()
	{
	}

	/// <summary>
	/// Matches bonus followables whose object is active in the hierarchy and has a Bullet
	/// component.
	/// </summary>
	private bool IsBonusBullet(Followable f)
	{
		if (f.kind == Followable.Kind.Bonus)
		{
			GameObject bullet = f.parentObject;
			if (bullet == null)
			{
				return false;
			}
			return (bullet.activeInHierarchy) && (bullet.GetComponent<Bullet>() != null);
		}
		return false;
	}

	private bool IsBonusTarget(Followable f)
	{
		if (f.kind == Followable.Kind.Bonus)
		{
			GameObject mob = f.parentObject;
			if (mob == null)
			{
				return false;
			}
			return (mob.GetComponentInChildren<ShootingTarget>() != null);
		}
		return false;
	}
}
