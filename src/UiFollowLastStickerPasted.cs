/*
 * Keeps a UI element over the most recently pasted album sticker slot, projecting through the
 * album camera rather than the main camera.
 */
using UnityEngine;

public class UiFollowLastStickerPasted : MonoBehaviour
{
	private Transform stickerSlotTransf;

	private void OnEnable()
	{
		NewStickerPaster newStickerPaster = Singleton<NewStickerPaster>.GetInstance();
		// Without a paster or a pasted slot, the stored target is left unchanged, so on a first
		// enable nothing is followed.
		if (newStickerPaster != null && newStickerPaster.lastSlotPasted != null)
		{
			stickerSlotTransf = newStickerPaster.lastSlotPasted.transform;
			UpdatePosition();
		}
	}

	private void Update()
	{
		UpdatePosition();
	}

	private void UpdatePosition()
	{
		if (stickerSlotTransf != null)
		{
			Vector3 viewportPoint = Singleton<AlbumCamera>.GetInstance().localCamera.WorldToViewportPoint(stickerSlotTransf.position);
			Rect rect = transform.parent.GetComponent<RectTransform>().rect;
			Vector3 localPosition = transform.localPosition;
			localPosition.x = rect.x + rect.width * viewportPoint.x;
			localPosition.y = rect.y + rect.height * viewportPoint.y;
			transform.localPosition = localPosition;
		}
	}
}
