/*
 * Hides the XP bar while a promo, map, daily reward or viral screen is open and shows it again
 * when that screen closes, through Animator triggers. Start subscribes to the static show and
 * close events and OnDestroy removes the same handlers.
 */
using UnityEngine;

public class XpBarVisibilityLogic : MonoBehaviour {

    [SerializeField]
    private Animator animator;

    private void Start()
    {
        // Falls back to this object's Animator when none is assigned; Hide and Show skip work if
        // neither exists.
        if (animator == null)
        {
            animator = GetComponent<Animator>();
        }
        EventDispatcher.onShowingPromo += Hide;
        EventDispatcher.onShowingMap += Hide;
        EventDispatcher.onShowingDailyReward += Hide;
        EventDispatcher.onShowingViral += Hide;


        EventDispatcher.onClosingPromo += Show;
        EventDispatcher.onClosingMap += Show;
        EventDispatcher.onClosingDailyReward += Show;
        EventDispatcher.onClosingViral += Show;
    }

    private void Hide()
    {
        if (animator != null)
        {
            // Clearing the pending opposite trigger stops a queued Show from undoing this Hide
            // when both fire close together.
            animator.ResetTrigger("Show");
            animator.SetTrigger("Hide");
        }
    }

    private void Show()
    {
        if (animator != null)
        {
            animator.ResetTrigger("Hide");
            animator.SetTrigger("Show");
        }
    }

    /// <summary>
    /// Needed so the static events stop calling a destroyed object.
    /// </summary>
    private void OnDestroy()
    {
        EventDispatcher.onShowingPromo -= Hide;
        EventDispatcher.onShowingMap -= Hide;
        EventDispatcher.onShowingDailyReward -= Hide;
        EventDispatcher.onShowingViral -= Hide;

        EventDispatcher.onClosingPromo -= Show;
        EventDispatcher.onClosingMap -= Show;
        EventDispatcher.onClosingDailyReward -= Show;
        EventDispatcher.onClosingViral -= Show;
    }
}
