/*
 * Shows an album sticker's description bubble. InitializeWithSticker places the bubble the same
 * way as InAlbumDescriptionBubble: viewport point scaled by an aspect-corrected reference
 * resolution, then a fixed shift away from the arrow. It sets the number label to the sticker's
 * album index. For a pasted sticker it builds rich text: the localized name, a rarity line tinted
 * with that rarity's color, a small spacer line and the pasted text. For a missing sticker only
 * the missing text is shown. Localization keys are the sticker name plus a suffix. The base
 * description field is not touched.
 */
using System.Text;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using TaldeDex;

public class StickerDescriptionBubble : DescriptionBubble
{
	/// <summary>
	/// A sticker named FOX looks up FOX_DESC_NAME, FOX_DESC_PASTED or FOX_DESC_MISSING.
	/// </summary>
	private const string DESC_STICKER_NAME_SUFFIX = "_DESC_NAME";
	private const string DESC_PASTED_SUFFIX = "_DESC_PASTED";
	private const string DESC_MISSING_SUFFIX = "_DESC_MISSING";

	/// <summary>
	/// Localization keys for the rarity label shown on the colored line.
	/// </summary>
	private const string RARITY_COMMON_ID = "RARITY_COMMON";
	private const string RARITY_RARE_ID = "RARITY_RARE";
	private const string RARITY_EPIC_ID = "RARITY_EPIC";
	private const string RARITY_LEGENDARY_ID = "RARITY_LEGENDARY";
	private const string RARITY_FLOYD_ID = "RARITY_FLOYD";

	[SerializeField] private Text stickerDescription;
	[SerializeField] private Text stickerNumberText;
	[Space]
	[SerializeField] private Color32[] rarityColors;
	/// <summary>
	/// Font size of the blank line between the rarity and the pasted text, which sets the gap
	/// without changing the main text size.
	/// </summary>
	[SerializeField] int spaceSize = 10;

	public void InitializeWithSticker(GameObject originalCaller, Vector3 origin, Vector3 offset, DescBubbleArrowPosition arrowPosition, Sticker sticker, bool pasted)
	{
		caller = originalCaller;
		arrowPositionPivots[(int)arrowPosition].gameObject.SetActive(true);

		origin = origin + offset;
		bubbleGroup.anchoredPosition = Singleton<AlbumCamera>.GetInstance().localCamera.WorldToViewportPoint(origin);

		var refRes = Singleton<UIWidgetMaker>.GetInstance().GetComponent<CanvasScaler>().referenceResolution;
		refRes.x = Screen.width * refRes.y / Screen.height;

		bubbleGroup.anchoredPosition = new Vector2(bubbleGroup.anchoredPosition.x * refRes.x, bubbleGroup.anchoredPosition.y * refRes.y);

		switch (arrowPosition)
		{
			case DescBubbleArrowPosition.Down:
				bubbleGroup.localPosition = bubbleGroup.localPosition + new Vector3(0f, 370f, 0f);
				break;
			case DescBubbleArrowPosition.DownRight:
				bubbleGroup.localPosition = bubbleGroup.localPosition + new Vector3(-510f, 370f, 0f);
				break;
			case DescBubbleArrowPosition.DownLeft:
				bubbleGroup.localPosition = bubbleGroup.localPosition + new Vector3(510, 370f, 0f);
				break;
			case DescBubbleArrowPosition.Right:
				bubbleGroup.localPosition = bubbleGroup.localPosition + new Vector3(-510f, 0f, 0f);
				break;
			case DescBubbleArrowPosition.Left:
				bubbleGroup.localPosition = bubbleGroup.localPosition + new Vector3(510f, 0f, 0f);
				break;
			case DescBubbleArrowPosition.Up:
				bubbleGroup.localPosition = bubbleGroup.localPosition + new Vector3(0f, -370f, 0f);
				break;
			case DescBubbleArrowPosition.UpRight:
				bubbleGroup.localPosition = bubbleGroup.localPosition + new Vector3(-510f, -370f, 0f);
				break;
			case DescBubbleArrowPosition.upLeft:
				bubbleGroup.localPosition = bubbleGroup.localPosition + new Vector3(510, -370f, 0f);
				break;
			default:
				break;
		}
		// Album index 12 gives "#12".
		stickerNumberText.text = string.Format("#{0}", sticker.GetAlbumIndex().ToString());

		if (pasted)
		{
			StringBuilder stb = new StringBuilder();
			Services services = Services.GetInstance();
			stb.Append(services.GetI18NSupport().LocalizeString(string.Format("{0}{1}", sticker.GetName(), DESC_STICKER_NAME_SUFFIX)));
			// The hex added below completes the tag; a color of (255, 128, 0) yields
			// <color=#FF8000>.
			stb.Append("\n<color=#");
			var colorStickerhex = string.Empty;
			var colorStickerId = string.Empty;
			switch (sticker.GetStickerType())
			{
				case Sticker.Type.COMMON:
					colorStickerhex = ColorToHex(rarityColors[0]);
					colorStickerId = RARITY_COMMON_ID;

					break;
				case Sticker.Type.RARE:
					colorStickerhex = ColorToHex(rarityColors[1]);
                    colorStickerId = RARITY_RARE_ID;
					break;
				case Sticker.Type.EPIC:
					colorStickerhex = ColorToHex(rarityColors[2]);
					colorStickerId = RARITY_EPIC_ID;
					break;
				case Sticker.Type.LEGENDARY:
					colorStickerhex = ColorToHex(rarityColors[3]);
					colorStickerId = RARITY_LEGENDARY_ID;
					break;
				case Sticker.Type.FLOYD:
					colorStickerhex = ColorToHex(rarityColors[4]);
					colorStickerId = RARITY_FLOYD_ID;

					break;
				default:
					break;
			}
			stb.Append(colorStickerhex);
			stb.Append(">");

			stb.Append(services.GetI18NSupport().LocalizeString(colorStickerId));
			stb.Append("</color>\n");
			// A space and newline sized by spaceSize, so only the gap's height changes.
			stb.Append("<size=" + spaceSize + "> \n</size>");
			stb.Append(services.GetI18NSupport().LocalizeString(string.Format("{0}{1}", sticker.GetName(), DESC_PASTED_SUFFIX)));
			stickerDescription.text = stb.ToString();
		}
		else
		{
			stickerDescription.text = Services.GetInstance().GetI18NSupport().LocalizeString(string.Format("{0}{1}", sticker.GetName(), DESC_MISSING_SUFFIX));
		}
	}

	/// <summary>
	/// Two uppercase hex digits per channel; alpha is dropped, because the rich-text tag here takes
	/// RGB only.
	/// </summary>
	private string ColorToHex(Color32 color)
	{
		string hex = color.r.ToString("X2") + color.g.ToString("X2") + color.b.ToString("X2");
		return hex;
	}
}
