/*
 * Shows a number of friend sticker packs and, on collect, generates them, logs analytics per pack,
 * marks them consumed with ViralPackSituationMng and hands them to an open-packs screen. Init sets
 * the count, so it has to run before CollectPacks. Other audio is paused through the shared
 * counter while special music plays, and both are stopped or resumed once the open-packs screen is
 * gone, after which this screen destroys itself.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using TaldeDex;

public class ViralPackScreen : ScreenController
{
	const string MUSIC_PACK_SPECIAL_STOP = "music_pack_opening_special_stop";
	const string RESUME_ALL = "resume_all";
	const string PAUSE_ALL = "pause_all";
	const string MUSIC_PACK_OPENING_SPECIAL = "music_pack_opening_special";

	[SerializeField]
	private Text packsToOpenLabel;

	[SerializeField]
	private GameObject collectBtn;

	private int packs;

	private bool packsOfInvited;

	public void Init(int packsAmount, bool packsOfInvited = false)
	{
		packs = packsAmount;
		if (packsToOpenLabel != null)
		{
			packsToOpenLabel.text = packs.ToString();
		}

		this.packsOfInvited = packsOfInvited;

		Services.GetInstance().GetAnalytics().SendEvent("ViralPack", "ViralPackReceived", 
			string.Format("ViralPacksReceived:{0}", packsOfInvited ? "referral" : "referrer"), packs);

		if (WwiseSetSwitch.pauseCounter < 1)
		{
			WwiseEventManager.SendSFXEvent(PAUSE_ALL, this.gameObject, false);
			WwiseSetSwitch.pauseCounter++;
		}
		
		WwiseEventManager.SendSFXEvent(MUSIC_PACK_OPENING_SPECIAL, this.gameObject, false);
	}

	public void CollectPacks()
	{
		StickerPack[] stickerPacks = GenerateStickerPacks(packs);

		var analytics = Services.GetInstance().GetAnalytics();
		var origin = string.Empty;
		var type = string.Empty;
		long amount = 0;
		for (int i = 0; i < stickerPacks.Length; i++)
		{
			origin = string.Format("EarnedPack:{0}", stickerPacks[i].origin);
			type = string.Format("Pack:{0}", stickerPacks[i].packType.ToString());
			amount = stickerPacks[i].GetTotalStickerAmount();
			analytics.SendEvent("Packs",  origin, type, amount);
		}

		// Referrer packs consume one credit per pack; ConsumeViralPack caps at the credit total,
		// so surplus calls when a rank pays several packs per credit change nothing.
		if (!packsOfInvited)
		{
			for (int i = 0; i < packs; i++)
			{
				Singleton<ViralPackSituationMng>.GetInstance().ConsumeViralPack();
			}
		}
		else
		{
			Singleton<ViralPackSituationMng>.GetInstance().ConsumeInvitedViralPacks();
		}
		
		var openedPacksMenu = Singleton<UIWidgetMaker>.GetInstance().MakeOpenPacksScreen(stickerPacks, false, false, closeCallback);
		
		SetDestroyCallback(null);
		// Hidden so a second tap cannot generate and consume packs again.
		collectBtn.SetActive(false);

		Services.GetInstance().GetAnalytics().SendEvent("ViralPack", "ViralPackClaim", 
			string.Format("ViralPacksClaimed:{0}", packsOfInvited ? "referral" : "referrer"), packs);

		StartCoroutine(WaitForOpenPackScreenAndAutodestroy(openedPacksMenu));
	}

	private IEnumerator WaitForOpenPackScreenAndAutodestroy(GameObject screen)
	{
		// A destroyed Unity object compares equal to null, so this waits until the open-packs
		// screen is gone.
		while (screen != null)
		{
			yield return null;
		}

		WwiseEventManager.SendSFXEvent(MUSIC_PACK_SPECIAL_STOP, this.gameObject, false);
		WwiseEventManager.SendSFXEvent(RESUME_ALL, this.gameObject, false);
		WwiseSetSwitch.pauseCounter--;

		Destroy();
	}

	private StickerPack[] GenerateStickerPacks(int numberOfPacks)
	{
		// Builds numberOfPacks friend packs with their contents; zero gives an empty array.
		StickerPack[] packs = new StickerPack[numberOfPacks];
		for (int i = 0; i < numberOfPacks; i++)
		{
			packs[i] = Singleton<StickerManager>.GetInstance().GetStickerPack(StickerPack.PackType.FRIEND, "viralpack");
			Singleton<StickerManager>.GetInstance().GetStickerPackGoodies(packs[i]);
		}

		return packs;
	}
}
