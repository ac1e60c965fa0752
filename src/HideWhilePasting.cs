/*
 * Plays the Animator's Hide trigger when Album starts pasting a sticker and its Show trigger when
 * pasting finishes. It subscribes in Awake and unsubscribes in OnDestroy.
 */
using UnityEngine;

public class HideWhilePasting : MonoBehaviour
{
    private const string SHOW_TRIGGER = "Show";
    private const string HIDE_TRIGGER = "Hide";

    private void Awake()
    {
        Album.onFinishPasteStickers += OnFinishPasteStickers;
        Album.onStartPasteSticker += OnStartPasteSticker;
    }

    private void OnDestroy()
    {
        Album.onFinishPasteStickers -= OnFinishPasteStickers;
        Album.onStartPasteSticker -= OnStartPasteSticker;
    }

    private void OnFinishPasteStickers()
    {
        Animator anim = GetComponent<Animator>();
        if (anim != null)
        {
            // Resetting the opposite trigger first drops any still-pending one, so a quick start
            // then finish ends shown.
            anim.ResetTrigger(HIDE_TRIGGER);
            anim.SetTrigger(SHOW_TRIGGER);
        }
    }

    private void OnStartPasteSticker()
    {
        Animator anim = GetComponent<Animator>();
        if (anim != null)
        {
            anim.ResetTrigger(SHOW_TRIGGER);
            anim.SetTrigger(HIDE_TRIGGER);
        }
    }
}
