/*
 * Pulses the object's scale on each critical death-timer event. The scale grows by up to 0.4 on
 * each axis at 1.5 per second, then shrinks at 0.75 per second back to the original scale.
 */
using UnityEngine;

public class TimeCriticalBeat : MonoBehaviour {

    float scaleInc;
    float scalePos;
    const float maxScalePos = 0.4f;
    const float initScaleInc = 1.5f;
    Vector3 originalScale;

	void OnEnable () {
        EventDispatcher.onDeathTimerCritical += scaleBeat;
	}

    void OnDisable()
    {
        EventDispatcher.onDeathTimerCritical -= scaleBeat;
    }

    void scaleBeat(int remainingTime)
    {
        // Restoring the original scale first means a new beat restarts the pulse rather than
        // stacking on one in progress.
        transform.localScale = originalScale;
        scaleInc = initScaleInc;
        scalePos = 0;
    }

    void Start()
    {
        originalScale = transform.localScale;
    }

    void Update()
    {
        if (scaleInc != 0f)
        {
            scalePos += scaleInc * Time.deltaTime; 
            // The peak comes after about 0.27 s, and the shrink back takes about 0.53 s.
            if (scalePos > maxScalePos)
            {
                scalePos = maxScalePos;
                scaleInc = -0.75f;
                transform.localScale = originalScale + Vector3.one * scalePos;
            }
            else if (scalePos <= 0)
            {
                scaleInc = 0;
                transform.localScale = originalScale ;
            }
            else
            {
                transform.localScale = originalScale + Vector3.one * scalePos;
            }
        }
    }
}
