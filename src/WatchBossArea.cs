using System.Collections.Generic;
using UnityEngine;

public class WatchBossArea : MonoBehaviour, ICameraStrategy
{
	private static Rect nullRect = new Rect();
	[HideInInspector]
	public Floor bossFloor;
	private Floor prevBossFloor;
	private Rect cachedBossArea;
	
	private Camera localCamera;
	private FollowRectCalculator.Validator validator;
	
	/// <summary>
	/// Basic camera tracking the player with the elements the player has in the lane. (more close to the player)
	/// </summary>
	public CameraManager.CameraStrategyType CameraStrategyType()
	{
		return CameraManager.CameraStrategyType.CameraAnchors;
	}
	
	/// <summary>
	/// Start this instance.
	/// </summary>
	private void Start()
	{
		validator = new FollowRectCalculator.Validator(Validate);
	}

	public void UpdateCamera()
	{
		// Nothing to update.
	}
	
	/// <summary>
	/// Calculates the current area of the objects, following a given validation method.
	/// </summary>
	/// <returns>The area.</returns>
	/// <param name="controlledAvatar">Controlled avatar.</param>
	/// <param name="objectsToFollow">Objects to follow.</param>
	public Rect CalculateArea(GameObject controlledAvatar, List<Followable> objectsToFollow)
	{
		// bossFloor comes from CameraManager.WatchBossArea. Without it or an avatar, the camera
		// holds.
		if (controlledAvatar == null || bossFloor == null)
		{
			return nullRect;
		}

		if (localCamera == null)
		{
			localCamera = GetComponentInChildren<Camera>();
		}

		// The playable area is recomputed only for a new floor. Activate clears prevBossFloor, so
		// re-entering recomputes even for the same floor.
		if (prevBossFloor == null || prevBossFloor != bossFloor)
		{
			prevBossFloor = bossFloor;
			cachedBossArea = bossFloor.CalculatePlayableArea();
		}

		return FollowRectCalculator.CalculateFollowRect(objectsToFollow, localCamera, validator);
	}

	/// <summary>
	/// Validates a followable object.
	/// </summary>
	/// <returns><c>true</c>, if valid, <c>false</c> otherwise.</returns>
	/// <param name="followable"> Followable. </param>
	private bool Validate(Followable followable)
	{
		// Objects without a parent are never framed.
		if (followable.parentObject == null)
		{
			return false;
		}

		bool value = true;

		// The playable area is in world x/z. Objects outside it, and Area or BossCamera markers,
		// are left out.
		value &= cachedBossArea.Contains(new Vector2(followable.parentObject.transform.position.x, followable.parentObject.transform.position.z));
		value &= (followable.kind != Followable.Kind.Area && followable.kind != Followable.Kind.BossCamera);

		return value;
	}

	public void Activate()
	{
		prevBossFloor = null;
	}
}
