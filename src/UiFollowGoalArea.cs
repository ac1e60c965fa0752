/*
 * Keeps a UI element over the goal area, taken as the parent of the level's last floor, by mapping
 * its main-camera viewport point into the parent rect each frame. The target is looked up only in
 * OnEnable.
 */
using UnityEngine;

public class UiFollowGoalArea : MonoBehaviour
{
	private Transform goalAreaTranf;

	private void OnEnable()
	{
		Floor lastFloor = Singleton<LevelInfo>.GetInstance().GetLastFloor();
		goalAreaTranf = lastFloor.transform.parent;
		UpdatePosition();
	}

	private void Update()
	{
		UpdatePosition();
	}

	private void UpdatePosition()
	{
		if (goalAreaTranf != null)
		{
			Vector3 viewportPoint = Singleton<CameraManager>.GetInstance().GetMainCamera().WorldToViewportPoint(goalAreaTranf.position);
			Rect rect = transform.parent.GetComponent<RectTransform>().rect;
			Vector3 localPosition = transform.localPosition;
			localPosition.x = rect.x + rect.width * viewportPoint.x;
			localPosition.y = rect.y + rect.height * viewportPoint.y;
			transform.localPosition = localPosition;
		}
	}
}
