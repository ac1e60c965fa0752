/*
 * Two button handlers: one opens the share-game screen, the other sends a fixed analytics click
 * event.
 */
using UnityEngine;
using TaldeDex;

public class ViralButton : MonoBehaviour
{
    public void ShowViralShare()
    {
        UIWidgetMaker.GetInstance().MakeShareGameScreen();
    }

    public void SendClickEvent()
    {
        Services.GetInstance().GetAnalytics().SendEvent("ViralPack", "ViralPackClicked", "ViralPackClicked", 0);
    }
}
