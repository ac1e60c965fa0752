/*
 * Shows a badge with how many grinder claims the player's repeated stickers can pay for. Sticker
 * gained and pasted events only set a flag, and Update recounts on the next frame, so several
 * events in one frame lead to a single recount. As a listener for the Album situation it can start
 * a tutorial step. OpenScreen opens the grinder screen and holds the album's sticker-check counter
 * until that screen is destroyed.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using TaldeDex;
using UnityEngine;
using UnityEngine.UI;

public class GinderButton : MonoBehaviour, ISituationListener
{
    private const int PRIORITY = 5;
    private const SituationManager.Situations SITUATION = SituationManager.Situations.Album;
    private const string FORMAT = "0";
    private const string COMPLETED_CHECKPOINT = "MainTutoCompleted";
    private const string INCOMPLETED_CHECKPOINT = "StickerGrinderDone";

    [SerializeField]
    private GameObject tagGO;
    [SerializeField]
    private Text tagLabel;

    private bool updateTag;

    //animator hashes
    private int stickerGrinderReadyHash = Animator.StringToHash("StickerGrinderReady");

    void Start()
    {
        CheckForStickers();
        EventDispatcher.onStickerGained += OnStickerGained;
        EventDispatcher.onStickerPasted += OnStickerPasted;
        Singleton<SituationManager>.GetInstance().RegisterListener(SituationManager.Situations.Album, this);
    }

    void Update()
    {
        if(updateTag)
        {
            updateTag = false;
            CheckForStickers();
        }
    }

    void OnDestroy()
    {
        EventDispatcher.onStickerGained -= OnStickerGained;
        EventDispatcher.onStickerPasted -= OnStickerPasted;

        if (Singleton<SituationManager>.GetInstance() != null)
        {
            Singleton<SituationManager>.GetInstance().UnregisterListener(SituationManager.Situations.Album, this);
        }
    }

    private void OnStickerPasted(Sticker sticker, bool firstTimePasted = false)
    {
        updateTag = true;
    }

    private void OnStickerGained(Sticker sticker)
    {
        updateTag = true;
    }

    private void OnFinishPasteStickers()
    {
        updateTag = true;
        CheckForTuto();
    }

    /// <summary>
    /// Adds up whole claims per rarity. With 35 needed, 70 repeated commons, 34 rares and 35 epics
    /// give 2 + 0 + 1 = 3, so the tag shows 3.
    /// </summary>
    private bool CheckForStickers()
    {
        int amount = 0;
        amount += Calculate(Sticker.Type.COMMON, GinderScreenLogic.StickersNeeded);
        amount += Calculate(Sticker.Type.RARE, GinderScreenLogic.StickersNeeded);
        amount += Calculate(Sticker.Type.EPIC, GinderScreenLogic.StickersNeeded);

        tagGO.SetActive(amount > 0);
        tagLabel.text = amount.ToString(FORMAT);
        return amount > 0;
    }

    private void CheckForTuto()
    {
        StartCoroutine(CheckStickerGrinderEvent());
    }

    /// <summary>
    /// Acts only when the main tutorial checkpoint is reached and at least one claim is available.
    /// The screen is locked, the tutorial trigger fires after one real-time second, and input is
    /// unlocked half a second later.
    /// </summary>
    private IEnumerator CheckStickerGrinderEvent()
    {
        if (Singleton<TutorialManager>.GetInstance().WasItReachedCheckpoint(COMPLETED_CHECKPOINT) && CheckForStickers())
        {
            Singleton<UIWidgetMaker>.GetInstance().LockScreen(true);
            yield return new WaitForSecondsRealtime(1.0f);
            Singleton<TutorialManager>.GetInstance().SetTrigger(stickerGrinderReadyHash);
            yield return new WaitForSecondsRealtime(0.5f);
            Singleton<UIWidgetMaker>.GetInstance().LockScreen(false);
        }
    }

    private int Calculate(Sticker.Type stickerType, int stickersNeeded)
    {
        int count = Singleton<StickerManager>.GetInstance().CountRepeatedFromType(stickerType);
        // Integer division discards the remainder, so 69 repeated stickers with 35 needed count as
        // one claim.
        int result = count / stickersNeeded;
        return result;
    }

    public void OpenScreen()
    {
        Singleton<Album>.GetInstance().checkStickersCounter++;
        GameObject screen = GetComponentInParent<UIWidgetMaker>().MakeGinderScreen();

        if (Singleton<Album>.GetInstance() != null)
        {
            // The counter raised above is lowered only when the grinder screen is destroyed, and
            // then the album rechecks its stickers.
            screen.GetComponent<ScreenController>().SetDestroyCallback(() =>
            {
                Singleton<Album>.GetInstance().checkStickersCounter--;
                Singleton<Album>.GetInstance().CheckForSticker();
            });
        }
    }
    
    void ISituationListener.Run(SituationManager.Situations situation, Action<SituationManager.Situations, ISituationListener> callback)
    {
        // The tutorial check is skipped once the review request has been shown; the callback is
        // invoked in both cases.
        if (Singleton<ReviewRequester>.GetInstance() == null || !Singleton<ReviewRequester>.GetInstance().WasShown())
        {
            OnFinishPasteStickers();
        }

        callback(situation, this);
    }

    int ISituationListener.GetPriority()
    {
        return PRIORITY;
    }
}
