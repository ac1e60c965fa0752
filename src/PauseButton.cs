/*
 * Opens and closes the pause screen and routes the back key to it. While enabled with no pause
 * screen open, it takes over the back-key action and saves the previous one to restore on disable.
 * Back toggles pause unless the start zone is playing. Losing focus opens pause unless a
 * first-order screen is locked. The close-pause event clears the screen reference so the next
 * toggle creates a new one.
 */
using System;
using TaldeDex;
using UnityEngine;

public class PauseButton : MonoBehaviour
{
    private UIWidgetMaker widgetMaker;

    private PauseScreen pauseScreen;

    private Action prevBackCallback;

    private void Awake()
    {
        widgetMaker = Singleton<UIWidgetMaker>.GetInstance();
        EventDispatcher.onClosePause += OnClosePause;
    }

    private void OnDestroy()
    {
        EventDispatcher.onClosePause -= OnClosePause;
    }

    private void OnEnable()
    {
        if (pauseScreen == null)
        {
            prevBackCallback = Services.GetInstance().GetBackKeyAction();
            Services.GetInstance().SetBackKeyAction(OnBack);
        }
    }

    private void OnDisable()
    {
        if (pauseScreen == null)
        {
            Services.GetInstance().SetBackKeyAction(prevBackCallback);
        }
    }

    private void OnClosePause()
    {
        pauseScreen = null;
    }

    private void OnBack()
    {
        if (Singleton<GoSign>.GetInstance() == null || !Singleton<GoSign>.GetInstance().PlayingStartZone())
        {
            Pause();
        }
        Services.GetInstance().SetBackKeyAction(OnBack);
    }

    private void OnApplicationFocus(bool focusStatus)
    {
        // Only focus loss opens the screen here; regaining focus never closes it.
        if (!focusStatus && base.enabled && !widgetMaker.IsScreenLocked(UIWidgetMaker.Order.First) && pauseScreen == null)
        {
            Pause();
        }
    }

    /// <summary>
    /// Toggle: creates the screen when none is held, otherwise asks the open one to destroy itself.
    /// PauseScreen.Destroy calls EventDispatcher.ClosePause, which is where pauseScreen gets
    /// cleared.
    /// </summary>
    public void Pause()
    {
        if (pauseScreen == null)
        {
            pauseScreen = Singleton<UIWidgetMaker>.GetInstance().MakePauseScreen().GetComponent<PauseScreen>();
        }
        else
        {
            pauseScreen.Destroy();
        }
    }
}
