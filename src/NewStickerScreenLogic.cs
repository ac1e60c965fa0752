using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Presents one sticker waiting to be pasted, with its place in the queue ("2/5"). The paste button
/// closes the screen and runs the first action; no caller gives a second action.
/// </summary>
public class NewStickerScreenLogic : MonoBehaviour
{
	private const string COUNTER_FORMAT = "{0}/{1}";

	[SerializeField]
	private Text counterLabel;

	[SerializeField]
	private Image stickerImage;

	private Action action1;
	private bool closed;

	public void Load(Sticker sticker, int currentStickerToPaste, int totalStickersToPaste, Action action1, Action action2 = null)
	{
		this.action1 = action1;
		counterLabel.text = string.Format(COUNTER_FORMAT, currentStickerToPaste, totalStickersToPaste);
		Singleton<StickerManager>.GetInstance().GetHDSpriteFromSticker(sticker, SetStickerSprite);
	}

	/// <summary>
	/// Paste button.
	/// </summary>
	public void FirstButton()
	{
		Close(action1);
	}

	/// <summary>
	/// Only the first press counts; the screen is gone before the action runs.
	/// </summary>
	private void Close(Action action)
	{
		if (closed)
		{
			return;
		}
		closed = true;
		Pool.Destroy(gameObject);
		if (action != null)
		{
			action();
		}
	}

	/// <summary>
	/// The sprite is loaded from the sticker bundle and may arrive after the screen is closed, or
	/// not at all (null).
	/// </summary>
	private void SetStickerSprite(Sprite sprite)
	{
		if (stickerImage != null && sprite != null)
		{
			stickerImage.sprite = sprite;
		}
	}
}
