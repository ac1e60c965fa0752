using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A way for the CameraManager to follow the game. Anchor strategies give the area to frame;
/// direct ones move the camera themselves in UpdateCamera.
/// </summary>
public interface ICameraStrategy
{
	void Activate();

	void UpdateCamera();

	Rect CalculateArea(GameObject controlledAvatar, List<Followable> objectsToFollow);

	CameraManager.CameraStrategyType CameraStrategyType();
}
