/*
 * A camera strategy that frames the player-controlled avatars together with Area followables
 * belonging to the assigned area. While no controlled avatar exists, it returns the zero rect so
 * the camera holds still.
 */
using System.Collections.Generic;
using UnityEngine;

public class FollowArea : MonoBehaviour, ICameraStrategy
{
	private static Rect nullRect = new Rect();
	[HideInInspector]
	public Area area;

	private Camera localCamera;
	private FollowRectCalculator.Validator validator;
	private GameObject controlledAvatar;
	
	private void Start()
	{
		localCamera = GetComponentInChildren<Camera>();
		validator = new FollowRectCalculator.Validator(Validate);
	}

	public CameraManager.CameraStrategyType CameraStrategyType()
	{
		return CameraManager.CameraStrategyType.CameraAnchors;
	}

	public void UpdateCamera()
	{
		//Nothing to update.
	}
	
	public Rect CalculateArea(GameObject controlledAvatar, List<Followable> objectsToFollow)
	{
		if (controlledAvatar == null)
		{
			return nullRect;
		}
		else
		{
			return FollowRectCalculator.CalculateFollowRect(objectsToFollow, localCamera, validator);
		}
	}

	/// <summary>
	/// Rejects followables without a parentObject. It accepts one whose parent has a
	/// player-controlled Avatar, or one of kind Area whose parent's Area component is the assigned
	/// area.
	/// </summary>
	private bool Validate(Followable followable)
	{
		bool value = false;

		if (followable.parentObject == null)
		{
			return value;
		}

		var avatar = followable.parentObject.GetComponent<Avatar>();
		var followableArea = followable.parentObject.GetComponent<Area>();
		value |= avatar != null && avatar.isPlayerControlled;
		value |= followable.kind == Followable.Kind.Area && followableArea == area;

		return value;
	}

	public void Activate()
	{
		// Do nothing
	}
}
