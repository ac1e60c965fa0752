/*
 * A debug frame cap. OnGUI draws a toggle, the current cap and a vertical slider at the screen's
 * right edge. Update spins in a busy loop until 1/desiredFPS seconds of wall-clock time have
 * passed since that Update began.
 */
using UnityEngine;
using System;

public class FrameLimiter : MonoBehaviour
{
    bool limitFrames = false;
    public int desiredFPS = 60;  
    float sliderValue = 30f;

    void Awake()
    {
    }

	void Update()
    {
        if (!Application.isPlaying)
        {
            return;
        }
        long startTicks = System.DateTime.Now.Ticks;
        long endTicks = startTicks;
        float desiredFrameTime = 1.0f / desiredFPS;

        // A cap of -1, which is set while the toggle is off, skips the wait.
        if (desiredFPS <= 0)
        {
            return;
        }

        while (true)
        {
            endTicks = System.DateTime.Now.Ticks;
            float elapsedTime = (float)TimeSpan.FromTicks(endTicks - startTicks).TotalSeconds;
            if (elapsedTime >= desiredFrameTime)
            {
                break;
            }
        }
    }

    void OnGUI()
    {
        Rect r = new Rect(Screen.width - 30, Screen.height / 2 - 130, 20, 20);
        limitFrames = GUI.Toggle(r, limitFrames, "");
        if (!limitFrames)
        {
            desiredFPS = -1;
            GUI.enabled = false;
        }
        r.y += 20;
        GUI.Label(r, desiredFPS.ToString("0"));
        r.height = 200;
        r.y += 20;
        // The top of the slider is 60 and the bottom is 5; the value is truncated to an int, so
        // 29.8 becomes 29.
        sliderValue = GUI.VerticalSlider(r, sliderValue, 60f, 5f);
        if (limitFrames)
        {
            desiredFPS = (int)sliderValue;
        }
        GUI.enabled = true;
    }
}
