/*
 * Drives Show and Hide animator triggers for a time-up label. Other code calls ShowLabel, and the
 * rewind-start, game-over and restart events hide it.
 */
using UnityEngine;

[RequireComponent(typeof(Animator))]
public class TimeUPLabel : MonoBehaviour {

    Animator animator;

    static int hideHash = Animator.StringToHash("Hide");
    static int showHash = Animator.StringToHash("Show");

	void Start () {
        animator = GetComponent<Animator>();
        EventDispatcher.onStartRewind += HideLabel;
        EventDispatcher.onGameOver += HideLabel;
        EventDispatcher.onRestart += HideLabel;
    }

    void OnDestroy()
    {
        EventDispatcher.onStartRewind -= HideLabel;
        EventDispatcher.onGameOver -= HideLabel;
        EventDispatcher.onRestart -= HideLabel;
    }

    public void ShowLabel()
    {
        // Resetting the opposite trigger first stops an earlier Show or Hide that is still pending
        // from firing after this one.
        animator.ResetTrigger(hideHash);
        animator.SetTrigger(showHash);
    }

    void HideLabel()
    {
        animator.ResetTrigger(showHash);
        animator.SetTrigger(hideHash);
    }
}
