/*
 * Computes the union, in the given camera's viewport coordinates, of the ground rectangles of
 * every active followable that passes the validator; with none, it returns the default zero Rect.
 */
using System.Collections.Generic;
using UnityEngine;

public class FollowRectCalculator
{
	public delegate bool Validator(Followable followable);

	// We should not touch the Transform while we are calculating stuff.
	public static Rect CalculateFollowRect(List<Followable> objectsToFollow, Camera camera, Validator IsObjectValid)
	{
		Rect itemRect = new Rect();
		bool firstTime = false;

		for (int index = 0; index < objectsToFollow.Count; ++index)
		{
			var followable = objectsToFollow[index];

			// Destroyed Unity objects test false; the entry is removed from the caller's list, and
			// the index steps back so the next element is not skipped.
			if (!followable)
            {
                objectsToFollow.RemoveAt(index);
                index -= 1;
                continue;
            }
			
			if (!followable.gameObject.activeInHierarchy)
			{
				continue;
			}

			if (!IsObjectValid(followable))
			{
				continue;
			}

			// GetCameraRect's x maps to world x and its y to world z; each edge is projected at
			// floor height through the camera's oblique projection.
			var cameraRect = followable.GetCameraRect();
			Rect rectToFollow = new Rect();
			// Getting world position for the collider.
			rectToFollow.xMin = camera.WorldToViewportPoint(new Vector3(cameraRect.xMin, 0, cameraRect.center.y)).x;
			rectToFollow.xMax = camera.WorldToViewportPoint(new Vector3(cameraRect.xMax, 0, cameraRect.center.y)).x;
			rectToFollow.yMin = camera.WorldToViewportPoint (new Vector3 (cameraRect.center.x, 0, cameraRect.yMin)).y;
			rectToFollow.yMax = camera.WorldToViewportPoint (new Vector3 (cameraRect.center.x, 0, cameraRect.yMax)).y;

			// The first accepted rect is taken whole, so the union does not include the zero
			// rect's origin.
			if (!firstTime)
			{
				firstTime = true;
				itemRect = rectToFollow;
			}
			else
			{
				itemRect.xMin = Mathf.Min(itemRect.xMin, rectToFollow.xMin);
				itemRect.xMax = Mathf.Max(itemRect.xMax, rectToFollow.xMax);
				itemRect.yMin = Mathf.Min(itemRect.yMin, rectToFollow.yMin);
				itemRect.yMax = Mathf.Max(itemRect.yMax, rectToFollow.yMax);
			}
		}
		return itemRect;
	}

	/// <summary>
	/// Shifts value by however much clamping moved pairValue, then clamps value too. Example: a
	/// playable x range of 0..10 with pairValue 12 and value 8 gives a clamped pair of 10, so value
	/// becomes 6.
	/// </summary>
	private static float ClampByFloor(float value, float pairValue, Vector3 position)
	{
		var playableRect = Singleton<LevelInfo>.GetInstance().GetPlayableRect(position);
		var clampedPairValue = Mathf.Clamp(pairValue, playableRect.xMin, playableRect.xMax);
		value += clampedPairValue - pairValue;
		return Mathf.Clamp(value, playableRect.xMin, playableRect.xMax);
	}
}
