using UnityEngine;

public class UiFollowLastStickerPasted : MonoBehaviour
{
	private Transform stickerSlotTransf;

	/// <summary>
	/// If nothing has been pasted yet, any earlier target is kept.
	/// </summary>
	private void OnEnable()
	{
		NewStickerPaster newStickerPaster = Singleton<NewStickerPaster>.GetInstance();
		if (!((Object)newStickerPaster == (Object)null) && !((Object)newStickerPaster.lastSlotPasted == (Object)null))
		{
			stickerSlotTransf = ((Component)newStickerPaster.lastSlotPasted).transform;
			UpdatePosition();
		}
	}

	private void Update()
	{
		UpdatePosition();
	}

	private void UpdatePosition()
	{
		if (!((Object)stickerSlotTransf == (Object)null))
		{
			// Projects with the album camera rather than the main camera.
			Vector3 viewportPoint = Singleton<AlbumCamera>.GetInstance().localCamera.WorldToViewportPoint(stickerSlotTransf.position);
			Rect rect = ((Component)((Component)this).transform.parent).GetComponent<RectTransform>().rect;
			Vector3 localPosition = ((Component)this).transform.localPosition;
			localPosition.x = rect.x + rect.width * viewportPoint.x;
			localPosition.y = rect.y + rect.height * viewportPoint.y;
			((Component)this).transform.localPosition = localPosition;
		}
	}
}
