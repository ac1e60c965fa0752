/*
 * A strategy that frames only its assigned followable. The target must also be in the shared
 * objectsToFollow list, since the rect is built from that list filtered by identity.
 */
using System.Collections.Generic;
using UnityEngine;

public class FollowSingle : MonoBehaviour, ICameraStrategy
{
	private static Rect nullRect = new Rect();
	[HideInInspector]
	public Followable followable;
	
	private Camera localCamera;
	private FollowRectCalculator.Validator validator;
	
	private void Start()
	{
		localCamera = GetComponentInChildren<Camera>();
		validator = new FollowRectCalculator.Validator(Validate);
	}

	public CameraManager.CameraStrategyType CameraStrategyType()
	{
		return CameraManager.CameraStrategyType.CameraAnchors;
	}
	
	public Rect CalculateArea(GameObject controlledAvatar, List<Followable> objectsToFollow)
	{
		// With no target set, it returns the zero rect so the camera holds still.
		if (followable == null || followable.Equals(null))
		{
			return nullRect;
		}
		else
		{
			return FollowRectCalculator.CalculateFollowRect(objectsToFollow, localCamera, validator);
		}
	}

	private bool Validate(Followable followable)
	{
		return followable == this.followable;
	}

	public void UpdateCamera()
	{
		//Nothing to update.
	}

	public void Activate()
	{
		// Do nothing
	}
}
