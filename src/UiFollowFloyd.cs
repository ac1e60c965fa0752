/*
 * Keeps a UI element over an avatar's screen position: the input-controlled avatar, or the first
 * other avatar when presentFloyd is off. The target is chosen only in OnEnable.
 */
using UnityEngine;

public class UiFollowFloyd : MonoBehaviour
{
	private Avatar avatar;

	[SerializeField]
	private bool presentFloyd = true;

	private void OnEnable()
	{
		avatar = Avatar.GetInputControlledAvatar();
		if (!presentFloyd)
		{
			Avatar[] avatars = Avatar.GetAvatars();
			foreach (Avatar avatar in avatars)
			{
				if (avatar != this.avatar)
				{
					this.avatar = avatar;
					break;
				}
			}
		}
		UpdatePosition();
	}

	private void Update()
	{
		UpdatePosition();
	}

	private void UpdatePosition()
	{
		if (avatar != null)
		{
			// Viewport coordinates run from 0 to 1 across the parent rect: with rect x -400 and
			// width 800, viewport x 0.5 gives local x 0.
			Vector3 viewportPoint = Singleton<CameraManager>.GetInstance().GetMainCamera().WorldToViewportPoint(avatar.transform.position);
			Rect rect = transform.parent.GetComponent<RectTransform>().rect;
			Vector3 localPosition = transform.localPosition;
			localPosition.x = rect.x + rect.width * viewportPoint.x;
			localPosition.y = rect.y + rect.height * viewportPoint.y;
			transform.localPosition = localPosition;
		}
	}
}
