/*
 * Level-up screen that shows the new level and sends one analytics event per sticker in the reward
 * pack, or a single event when there are none. Claim closes the screen and opens the pack-opening
 * screen. While that pack screen exists, a coroutine keeps waitingForPack set, and Update only
 * re-enables destroyEnabled once the flag clears.
 */
using TaldeDex;
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
public class LevelUpScreen : ScreenController
{
	[SerializeField]
	private Text screenLvlLabel;

	[SerializeField]
	private Text xpBarLvlLabel;

	private static int claimBlisterHash = Animator.StringToHash("ClaimBlister");

	private StickerPack stickerPack;

	private bool waitingForPack;

	private bool closing;

	/// <summary>
	/// Stays at -1 until Setup runs; it is used in the analytics labels and by UpdateLvlLabel.
	/// </summary>
	private int newLvl = -1;

	private void Update()
	{
		if (!waitingForPack)
		{
			destroyEnabled = true;
		}
	}

	public void Setup(int fromLvl, int toLvl, StickerPack pack, Action callback)
	{
		// The screen shows the target level, while the XP bar label starts at the old level until
		// UpdateLvlLabel swaps it.
		screenLvlLabel.text = toLvl.ToString();
		newLvl = toLvl;
		xpBarLvlLabel.text = fromLvl.ToString();
		stickerPack = pack;
		SetDestroyCallback(callback);
	}

	protected override void Start()
	{
		base.Start();
		backControl.Setup(Claim);
		if (stickerPack != null && stickerPack.floydStickers != null && stickerPack.floydStickers.Length > 0)
		{
			for (int i = 0; i < stickerPack.floydStickers.Length; i++)
			{
				Sticker sticker = stickerPack.floydStickers[i];
				// A null sticker is reported with an empty id, giving the label "LevelUp:".
				string stickerId = (sticker != null) ? sticker.GetID() : string.Empty;
				Services.GetInstance().GetAnalytics().SendEvent("LevelUp", "LevelUp" + newLvl.ToString(), "LevelUp:" + stickerId, 0L);
			}
		}
		else
		{
			Services.GetInstance().GetAnalytics().SendEvent("LevelUp", "LevelUp" + newLvl.ToString(), "LevelUp:", 0L);
		}
	}

	public void HideRealXpBar()
	{
		Singleton<PlayerExp>.GetInstance().Show(false);
	}

	public void ShowRealXpBar()
	{
		Singleton<PlayerExp>.GetInstance().RestoreVisibility();
	}

	public void Claim()
	{
		// closing makes a second claim do nothing, for example when both the back key and a button
		// fire.
		if (!closing)
		{
			closing = true;
			destroyEnabled = false;
			Destroy();
			waitingForPack = false;
			if (stickerPack != null)
			{
				GameObject screen = Singleton<UIWidgetMaker>.GetInstance().MakeOpenPacksScreen(new StickerPack[1]
				{
					stickerPack
				}, false, true, null);
				// Cleared so the pack is opened only once.
				stickerPack = null;
				StartCoroutine(WaitForFloydPack(screen));
			}
			Singleton<TutorialManager>.GetInstance().SetTrigger(claimBlisterHash);
		}
	}

	private IEnumerator WaitForFloydPack(GameObject screen)
	{
		waitingForPack = true;
		// The Equals(null) check catches a destroyed Unity object whose reference is not yet a
		// true null.
		while (screen != null && !screen.Equals(null))
		{
			yield return null;
		}
		waitingForPack = false;
	}

	public void UpdateLvlLabel()
	{
		xpBarLvlLabel.text = newLvl.ToString();
	}
}
