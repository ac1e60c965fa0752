using System.Collections;
using UnityEngine;

/// <summary>
/// Pastes a sticker into its album slot for Album: the camera controls are switched off while the
/// camera travels to the slot and zooms in, then the slot shows the sticker with its paste effect
/// and the controls come back. The slot pasted last is kept for the UI that points at it.
/// </summary>
public class NewStickerPaster : Singleton<NewStickerPaster>
{
	/// <summary>
	/// Zoom while pasting, as an offset over AlbumCameraHandler.minZoom.
	/// </summary>
	[SerializeField]
	private float pastingZoom = 5f;

	public AlbumStickerSlot lastSlotPasted { get; private set; }

	/// <summary>
	/// A sticker without a slot in the album (an active AlbumStickerSlot holding it) is not
	/// animated.
	/// </summary>
	public IEnumerator Paste(Sticker sticker)
	{
		AlbumStickerSlot slot = FindSlot(sticker);
		if (slot == null)
		{
			yield break;
		}

		AlbumCameraHandler cameraHandler = Singleton<AlbumCameraHandler>.GetInstance();
		cameraHandler.ControlsEnabled = false;
		cameraHandler.DoPastingZoom(pastingZoom, true);
		float focusTime = FindObjectOfType<AlbumCameraMover>().Focus(slot.GetCenterView());

		yield return new WaitForSeconds(focusTime);

		slot.ShowSticker(true, true);
		lastSlotPasted = slot;
		cameraHandler.ControlsEnabled = true;
	}

	private AlbumStickerSlot FindSlot(Sticker sticker)
	{
		AlbumStickerSlot[] slots = FindObjectsOfType<AlbumStickerSlot>();
		for (int i = 0; i < slots.Length; i++)
		{
			if (slots[i].GetSticker() == sticker)
			{
				return slots[i];
			}
		}
		return null;
	}
}
