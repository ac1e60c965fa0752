/*
 * Opens a description for the sticker in the nearest AlbumStickerSlot above this element. If the
 * sticker's group is complete, a group-completed screen is shown instead. Otherwise a pooled
 * StickerDescriptionBubble is parented and stretched under the dialogue group, then filled with
 * the sticker and the pasted flag. The order matches DisplayDescriptionBubble.
 */
using UnityEngine;

public class DisplayStickerDescBubble : MonoBehaviour
{
	[SerializeField] private DescriptionBubble.DescBubbleArrowPosition arrowPosition;
	[SerializeField] private StickerDescriptionBubble descBubblePrefab;
	[SerializeField] private bool pasted;
	[SerializeField] private Vector3 offset = Vector3.zero;

	private Sticker sticker;

	public void DisplayDescription()
	{
		AlbumStickerSlot albumStickerSlot = transform.GetComponentInParent<AlbumStickerSlot>();
		// When no slot ancestor exists, sticker keeps whatever the previous call left in it.
		if(albumStickerSlot != null)
			sticker = albumStickerSlot.GetSticker();
		
		if(sticker.group != null && sticker.group.IsCompleted())
		{
			Singleton<UIWidgetMaker>.GetInstance().MakeGroupCompletedDescriptionScreen(sticker.group);
		}
		else
		{

			StickerDescriptionBubble newDescriptionBubble = Pool.Instantiate(descBubblePrefab.gameObject).GetComponent<StickerDescriptionBubble>();
			RectTransform descBubbleRectTransf = newDescriptionBubble.GetComponent<RectTransform>();
			descBubbleRectTransf.SetParent(Singleton<UIWidgetMaker>.GetInstance().GetGroup(UIWidgetMaker.UI_GROUP.DIALOGUE), false);
			descBubbleRectTransf.localScale = Vector3.one;
			descBubbleRectTransf.offsetMin = Vector2.zero;
			descBubbleRectTransf.offsetMax = Vector2.zero;
			newDescriptionBubble.InitializeWithSticker(gameObject, transform.position, offset,arrowPosition, sticker, pasted);
		}
	}
}
