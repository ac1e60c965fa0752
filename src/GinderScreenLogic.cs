/*
 * Drives the grinder screen, where stickersNeeded repeated stickers of one rarity are traded for a
 * pack. UpdateBars fills one progress bar per rarity, turns a claim button on only when its bar is
 * full, and starts or stops a buzz sound when that state changes. Each claim method removes the
 * stickers, grants the matching pack, dispatches the pack events, logs analytics and redraws the
 * bars. While the screen exists, the back key calls its ScreenController.Destroy, and OnDestroy
 * restores the previous action.
 */
using System;
using System.Collections.Generic;
using TaldeDex;
using UnityEngine;
using UnityEngine.UI;


public class GinderScreenLogic : MonoBehaviour
{
    /// <summary>
    /// The button badge reads this value through StickersNeeded; it is marked as a game design
    /// parameter for RemoteGameDesign.
    /// </summary>
    [GameDesignParam("STICKER", Help = "Amount of repeated stickers to change them in the Grinder.")]
    private static int stickersNeeded = 35;
    [SerializeField]
    private GameObject commonBar;
    [SerializeField]
    private GameObject rareBar;
    [SerializeField]
    private GameObject epicBar;
    [SerializeField]
    private GameObject claimCommon;
    [SerializeField]
    private GameObject claimRare;
    [SerializeField]
    private GameObject claimEpic;
    [SerializeField]
    private GameObject claimCommonDisabled;
    [SerializeField]
    private GameObject claimRareDisabled;
    [SerializeField]
    private GameObject claimEpicDisabled;

    private const string UI_BLIP = "ui_blip";
    private const string UI_STACKOMATIC_BUZZ_PLAY = "ui_stackomatic_buzz_play";
    private const string UI_STACKOMATIC_BUZZ_STOP = "ui_stackomatic_buzz_stop";

    private System.Action previousAction;
    private bool playBuzzBack;

    public static int StickersNeeded
    {
        get { return stickersNeeded; }
    }


    /// <summary>
    /// Runs before any static member is first used, so StickersNeeded is read only after
    /// RemoteGameDesign has processed the marked static fields.
    /// </summary>
    static GinderScreenLogic()
    {
        RemoteGameDesign.ProcessStaticParams(typeof(GinderScreenLogic));
    }

    private bool PopulateBar(GameObject bar, Sticker.Type type)
    {
        int amount = Singleton<StickerManager>.GetInstance().CountRepeatedFromType(type); 

        // Counts above one claim are clamped, so the bar never shows more than full; 50 repeated
        // with 35 needed shows 35/35.
        if(amount > StickersNeeded)
        {
            amount = StickersNeeded;
        }

        // Float division gives the slider fraction, so 14 of 35 gives 0.4.
        float textValue = (float)amount/(float)StickersNeeded;
        Slider barSlider = bar.GetComponentInChildren<Slider>();
        barSlider.value = textValue;
        Text barText = bar.GetComponentInChildren<Text>();
        barText.text = amount + "/" + StickersNeeded;

        // Clamping makes amount equal StickersNeeded whenever the count reaches it, so true means
        // at least one claim is possible.
        if (amount == StickersNeeded)
        {
            return true;
        }

        return false;
    }

	private void UpdateBars()
	{
        bool canPlayBuzz = false;

        if (PopulateBar(commonBar,Sticker.Type.COMMON))
        {
            claimCommon.SetActive(true);
            claimCommonDisabled.SetActive(false);
            commonBar.GetComponent<GrinderScreenUpdateHexagons>().SetCompleted(true);
            canPlayBuzz = true;
        }
        else
        {
            claimCommon.SetActive(false);
            claimCommonDisabled.SetActive(true);
            commonBar.GetComponent<GrinderScreenUpdateHexagons>().SetCompleted(false);
        }

        if (PopulateBar(rareBar, Sticker.Type.RARE))
        {
            claimRare.SetActive(true);
            claimRareDisabled.SetActive(false);
            rareBar.GetComponent<GrinderScreenUpdateHexagons>().SetCompleted(true);
            canPlayBuzz = true;
        }
        else
        {
            claimRare.SetActive(false);
            claimRareDisabled.SetActive(true);
            rareBar.GetComponent<GrinderScreenUpdateHexagons>().SetCompleted(false);
        }

        if (PopulateBar(epicBar, Sticker.Type.EPIC))
        {
            claimEpic.SetActive(true);
            claimEpicDisabled.SetActive(false);
            epicBar.GetComponent<GrinderScreenUpdateHexagons>().SetCompleted(true);
            canPlayBuzz = true;
        }
        else
        {
            claimEpic.SetActive(false);
            claimEpicDisabled.SetActive(true);
            epicBar.GetComponent<GrinderScreenUpdateHexagons>().SetCompleted(false);
        }
        // playBuzzBack holds the previous state, so a buzz event is sent only when the state
        // changes, not on every refresh.
        if (playBuzzBack != canPlayBuzz)
        {
            if (canPlayBuzz)
            {
                WwiseEventManager.SendSFXEvent(UI_STACKOMATIC_BUZZ_PLAY, gameObject);
            }
            else
            {
                WwiseEventManager.SendSFXEvent(UI_STACKOMATIC_BUZZ_STOP, gameObject);
            }
        }
        Singleton<Album>.GetInstance().RefreshStickersToPasteCount();
    
        // Saved after the comparison so the next call and OnDestroy can tell whether the buzz is
        // running.
        playBuzzBack = canPlayBuzz;
	}

    void Start()
    {
        UpdateBars();

        // Kept so OnDestroy can put the earlier back key handler back.
        previousAction = Services.GetInstance().GetBackKeyAction();
        System.Action newAction = null;

        if (GetComponent<ScreenController>() != null)
        {
            newAction = GetComponent<ScreenController>().Destroy;
            Services.GetInstance().SetBackKeyAction(newAction);
        }
        WwiseEventManager.SendSFXEvent(UI_BLIP, gameObject);
    }

    public void ClaimCommonCollection()
    {
        // With too few repeated commons, a tap does nothing.
        if (Singleton<StickerManager>.GetInstance().CountRepeatedFromType(Sticker.Type.COMMON) < StickersNeeded)
            return;

        // RemoveRepeated returns how many stickers it removed; a shortfall is only logged, and the
        // pack is still granted.
        if (Singleton<StickerManager>.GetInstance().RemoveRepeated(Sticker.Type.COMMON, StickersNeeded) < StickersNeeded)
        {
            Log.w("Removed less stickers than needed, this shouldn't happen.");
        }

        // Commons pay out a SPECIAL pack, rares a MAGIC pack and epics an ULTRA pack, each
        // requested with the same stackomatic id.
        StickerPack pack = Singleton<StickerManager>.GetInstance().GetStickerPack(StickerPack.PackType.SPECIAL, "stackomatic");
        Singleton<StickerManager>.GetInstance().GetStickerPackGoodies(pack);
        EventDispatcher.GainedStickerPacks(new StickerPack[] { pack });
        EventDispatcher.CreatedStickerPack(StickerPack.PackType.SPECIAL);

        string label = String.Format("StackPack:{0}", pack.packType.ToString());
        // The analytics value is the total sticker amount of the granted pack.
        long  value = pack.GetTotalStickerAmount();

        Services.GetInstance().GetAnalytics().SendEvent("Stack-o-Matic", "StackPack", label, value);

        // Redrawing after the removal can switch the claim off and stop the buzz.
        UpdateBars();
    }

	public void ClaimRareCollection()
	{
        if (Singleton<StickerManager>.GetInstance().CountRepeatedFromType(Sticker.Type.RARE) < StickersNeeded)
            return;

        if (Singleton<StickerManager>.GetInstance().RemoveRepeated(Sticker.Type.RARE, StickersNeeded) < StickersNeeded)
        {
            Log.w("Removed less stickers than needed, this shouldn't happen.");
        }

        StickerPack pack = Singleton<StickerManager>.GetInstance().GetStickerPack(StickerPack.PackType.MAGIC, "stackomatic");
        Singleton<StickerManager>.GetInstance().GetStickerPackGoodies(pack);
        EventDispatcher.GainedStickerPacks(new StickerPack[] { pack });
        EventDispatcher.CreatedStickerPack(StickerPack.PackType.MAGIC);

        string label = String.Format("StackPack:{0}", pack.packType.ToString());
        long value = pack.GetTotalStickerAmount();

        Services.GetInstance().GetAnalytics().SendEvent("Stack-o-Matic", "StackPack", label, value);

        UpdateBars();
	}

	public void ClaimEpicCollection()
	{
        if (Singleton<StickerManager>.GetInstance().CountRepeatedFromType(Sticker.Type.EPIC) < StickersNeeded)
            return;

        if (Singleton<StickerManager>.GetInstance().RemoveRepeated(Sticker.Type.EPIC, StickersNeeded) < StickersNeeded)
        {
            Log.w("Removed less stickers than needed, this shouldn't happen.");
        }

        StickerPack pack = Singleton<StickerManager>.GetInstance().GetStickerPack(StickerPack.PackType.ULTRA, "stackomatic");
        Singleton<StickerManager>.GetInstance().GetStickerPackGoodies(pack);
        EventDispatcher.GainedStickerPacks(new StickerPack[] { pack });
        EventDispatcher.CreatedStickerPack(StickerPack.PackType.ULTRA);

        string label = String.Format("StackPack:{0}", pack.packType.ToString());
        long value = pack.GetTotalStickerAmount();

        Services.GetInstance().GetAnalytics().SendEvent("Stack-o-Matic", "StackPack", label, value);

        UpdateBars();
    }

    void OnDestroy()
    {
        // Stops the buzz only if UpdateBars left it playing, so no unmatched stop event is sent.
        if(playBuzzBack)
        {
            WwiseEventManager.SendSFXEvent(UI_STACKOMATIC_BUZZ_STOP, gameObject);
        }
        Services.GetInstance().SetBackKeyAction(previousAction);
    }
}
