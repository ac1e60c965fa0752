using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Album scene controller. CheckForSticker takes the stickers waiting in the inventory one by one:
/// each is shown on the new-sticker screen, pasted when the player taps paste, flown into its slot
/// by NewStickerPaster, its XP (first paste only) flown from the slot to the XP bar, and followed by
/// the group's screen when it completes a group. Screens that hand out stickers raise
/// checkStickersCounter while open, which holds the pasting back until they close and call
/// CheckForSticker again.
/// </summary>
public class Album : Singleton<Album>
{
	private const string COUNTER_FORMAT = "0";

	/// <summary>
	/// Raised for each sticker as its new-sticker screen opens.
	/// </summary>
	public static Action onStartPasteSticker = delegate {};

	/// <summary>
	/// Raised once when no sticker is left to paste, or when a screen stopped the pasting.
	/// </summary>
	public static Action onFinishPasteStickers = delegate {};

	/// <summary>
	/// Raised after a sticker is pasted and its group screen, if any, is closed.
	/// </summary>
	public static Action<Sticker> onPasteFlowCompleted = delegate {};

	[HideInInspector]
	public int checkStickersCounter;

	[SerializeField]
	private GameObject stickersToPasteTag;

	[SerializeField]
	private Text stickersToPasteLabel;

	private bool pasting;

	private void Start()
	{
		EventDispatcher.AlbumSceneLoaded();
		RefreshStickersToPasteCount();
		CheckForSticker();
	}

	/// <summary>
	/// Does nothing while a screen holds the counter, while stickers are already being pasted, or
	/// when no sticker waits.
	/// </summary>
	public void CheckForSticker()
	{
		if (checkStickersCounter > 0 || pasting || Singleton<StickerManager>.GetInstance().GetNextStickerToProcess() == null)
		{
			return;
		}

		StartCoroutine(PasteStickers());
	}

	/// <summary>
	/// The tag shows how many sticker copies wait to be pasted, hidden at zero.
	/// </summary>
	public void RefreshStickersToPasteCount()
	{
		int stickerCount = Singleton<StickerManager>.GetInstance().GetAllStickersToProcess().Length;
		stickersToPasteTag.SetActive(stickerCount > 0);
		stickersToPasteLabel.text = stickerCount.ToString(COUNTER_FORMAT);
	}

	private IEnumerator PasteStickers()
	{
		pasting = true;

		StickerManager stickerManager = Singleton<StickerManager>.GetInstance();
		UIWidgetMaker widgetMaker = Singleton<UIWidgetMaker>.GetInstance();
		NewStickerPaster paster = Singleton<NewStickerPaster>.GetInstance();
		// The screen counts the stickers pasted in this run of the flow against those pasted plus
		// those still waiting, which grow when stickers arrive while pasting (a level-up's pack).
		int pasted = 0;

		Sticker sticker = stickerManager.GetNextStickerToProcess();
		while (sticker != null && checkStickersCounter == 0)
		{
			onStartPasteSticker();

			bool pasteTapped = false;
			widgetMaker.MakeNewStickerScreen(sticker, pasted + 1, pasted + stickerManager.GetAllStickersToProcess().Length, () => { pasteTapped = true; });
			while (!pasteTapped)
			{
				yield return null;
			}

			// Pasted in the inventory first, so the slot shows the new count of copies. Only a
			// first paste gives the sticker's XP (StickerManager credits it to XPManager; the bar
			// fills as the XP items reach it).
			bool firstPaste = !stickerManager.IsPasted(sticker);
			bool groupCompleted;
			stickerManager.ProcessSticker(sticker, out groupCompleted);
			pasted++;
			RefreshStickersToPasteCount();

			yield return StartCoroutine(paster.Paste(sticker));
			if (firstPaste)
			{
				widgetMaker.MakeXpItemsFromWorld(sticker.GetGainXP(), paster.lastSlotPasted != null ? paster.lastSlotPasted.transform.position : transform.position);
			}

			if (groupCompleted)
			{
				GroupCompletedScreenLogic groupScreen = widgetMaker.MakeGroupCompletedScreen(sticker.group);
				while (!groupScreen.GetButtonPressedInScreen())
				{
					yield return null;
				}
				yield return StartCoroutine(groupScreen.Claim());
			}

			onPasteFlowCompleted(sticker);

			sticker = stickerManager.GetNextStickerToProcess();
		}

		pasting = false;
		onFinishPasteStickers();
	}
}
