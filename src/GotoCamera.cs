/*
 * A DirectUpdate strategy that moves the rig transform and its child camera's orthographic size
 * from where they were when a destination was set to the destination camera's pose. It eases over
 * time seconds, using unscaled or scaled delta depending on realtime.
 */
using System.Collections.Generic;
using UnityEngine;

[RequireComponent(typeof(CameraManager))]
public class GotoCamera : MonoBehaviour, ICameraStrategy
{
	[HideInInspector]
	public Camera destination;
	[HideInInspector]
	public float time;
	[HideInInspector]
	public bool realtime;
	[HideInInspector]
	public bool newDestination;
	private float elapsedTime;
	private Vector3 initialPosition;
	private float initialSize;
	
	private static Rect nullRect = new Rect();
	private Camera ownCamera;

	private void Start()
	{
		ownCamera = GetComponentInChildren<Camera>();
	}

	public CameraManager.CameraStrategyType CameraStrategyType()
	{
		return CameraManager.CameraStrategyType.DirectUpdate;
	}
	
	public Rect CalculateArea(GameObject controlledAvatar, List<Followable> objectsToFollow)
	{
		return nullRect;
	}

	public void UpdateCamera()
	{
		elapsedTime += realtime ? Time.unscaledDeltaTime : Time.deltaTime;

		// A new destination resets the timer after the delta was added and captures the start
		// pose, so its first frame starts at t = 0.
		if(newDestination)
		{
			newDestination = false;
			elapsedTime = 0;
			initialPosition = transform.position;
			initialSize = ownCamera.orthographicSize;
		}

		float t = Mathf.Clamp01(elapsedTime / time);
		// Cosine ease, slow at both ends: t 0.25 becomes (1 - cos 45°) / 2 ≈ 0.146, 0.5 stays 0.5,
		// and 1 stays 1.
		t = (1.0f - Mathf.Cos(t * Mathf.PI)) / 2;

		// Subtracts the child camera's local offset so the child camera, not the rig, ends up at
		// the destination's position.
		transform.position = Vector3.Lerp(initialPosition, destination.transform.position - ownCamera.transform.localPosition, t);
		ownCamera.orthographicSize = Mathf.Lerp(initialSize, destination.orthographicSize, t);
    }

	public void Activate()
    {
        //Default activate, do nothing
    }
}
