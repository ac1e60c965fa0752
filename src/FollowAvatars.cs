/*
 * The default camera strategy, framing the active followables that its Validate keeps. With
 * useControlledAvatar set, it drops objects farther than the tuned distances from the controlled
 * avatar in total, behind it in z or ahead of it in z. Without it, it drops all Mob and Avatar
 * followables. Area, Bonus and BossCamera followables are always dropped.
 */
using System.Collections.Generic;
using UnityEngine;
using TaldeDex;

public class FollowAvatars : MonoBehaviour, ICameraStrategy
{
	[GameDesignParam("CAMERA", Help = "Max distance the Floyd will be followed by the camera.")]
	static private float maxDistanceToTrack = 1000.0f;
	[GameDesignParam("CAMERA", Help = "Max distance in negative Z axis.")]
	static private float maxDistanceBackToTrack = 0.0f;
	[GameDesignParam("CAMERA", Help = "Max distance in positive Z axis.")]
	static private float maxDistanceForwardToTrack = 5.0f;
	
	[HideInInspector]
	public bool useControlledAvatar;
	
	private Camera localCamera;
	private FollowRectCalculator.Validator validator;
	
	static private Rect nullRect = new Rect();
	private GameObject controlledAvatar;

	static FollowAvatars()
    {
        RemoteGameDesign.ProcessStaticParams(typeof(FollowAvatars));
    }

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
		// With useControlledAvatar false, a missing avatar is allowed because Validate then never
		// reads it.
		if (controlledAvatar == null && this.useControlledAvatar)
		{
			//In this case, we better not move the camera.
			return nullRect;
		}
		else
		{
			// Cached because the Validator delegate only receives the followable.
			this.controlledAvatar = controlledAvatar;
			return FollowRectCalculator.CalculateFollowRect(objectsToFollow, localCamera, validator);
		}
	}

	private bool Validate(Followable followable)
	{
		bool value = false;
		
		// A followable with no parentObject falls to the else branch, so it is dropped only if it
		// is a Mob or Avatar.
		if (useControlledAvatar && followable.parentObject != null)
		{
			//Mobs or Avatars
			value |= Vector3.Distance(followable.parentObject.transform.position, controlledAvatar.transform.position) > maxDistanceToTrack;
			// Example with the defaults: an object 1 unit behind the avatar in z exceeds
			// maxDistanceBackToTrack 0 and is dropped; one 4 units ahead is kept; one 6 units
			// ahead is dropped.
			value |= controlledAvatar.transform.position.z - followable.parentObject.transform.position.z > maxDistanceBackToTrack;
			value |= followable.parentObject.transform.position.z - controlledAvatar.transform.position.z > maxDistanceForwardToTrack;
		}
		else
		{
			value |= followable.kind == Followable.Kind.Mob || followable.kind == Followable.Kind.Avatar;
		}

		value |= followable.kind == Followable.Kind.Area ||
				followable.kind == Followable.Kind.Bonus || 
				followable.kind == Followable.Kind.BossCamera;
		
		// value collects reasons to exclude, so it is inverted before returning.
		return !value;
	}

	public void Activate()
    {
        //Nothing to activate.
    }
}
