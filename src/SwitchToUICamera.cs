/*
 * Turns the UI camera on while this object is enabled and off when it is disabled.
 */
using UnityEngine;
using UnityEngine.UI;

public class SwitchToUICamera : MonoBehaviour
{
    void OnEnable()
    {
    	UIWidgetMaker.GetInstance().SwitchUICamera(true);
    }

    void OnDisable()
    {
    	UIWidgetMaker.GetInstance().SwitchUICamera(false);
    }
}
