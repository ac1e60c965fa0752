/*
 * Times the staggered intro and outro of the selector items. StartAnimation locks the screen and
 * enables the component; Update advances a clock until the last element's progress reaches 1, then
 * disables itself, unlocks and raises SelectorAnimationCompleted. Element i starts animDelay + i ×
 * animGap seconds in and takes 1 / animSpeed seconds; while the component is disabled every query
 * returns 1, the finished value.
 */
using UnityEngine;

public class SelectorAnimator : MonoBehaviour
{
    [SerializeField]
    private float animDelay = 2.0f;
    [SerializeField]
    private float animSpeed = 5.0f;
    [SerializeField]
    private float animDamp = 4.0f;
    [SerializeField]
    private float animGap = 0.2f;
    [SerializeField]
    private float yDisplacement = 450;
    [SerializeField]
    private float jumpRatio = 0.5f;

    private float time = 0;
    private int elements = 0;

    public void StartAnimation(int amount)
    {
        Singleton<UIWidgetMaker>.GetInstance().LockScreen(true, UIWidgetMaker.Order.Last);

        elements = amount;
        enabled = true;
        time = 0;
    }
    void Update()
    {
        time = time + Time.deltaTime;

        // With defaults and 5 elements this holds once (t − 0.8 − 2) × 5 ≥ 1, at t = 3.0 s.
        if ((time - (elements - 1) * animGap - animDelay) * animSpeed >= 1)
        {
            enabled = false;
            Singleton<UIWidgetMaker>.GetInstance().LockScreen(false, UIWidgetMaker.Order.Last);
            EventDispatcher.SelectorAnimationCompleted();
        }
    }

    public float GetLoadDampedTime(int element)
    {
        if (!enabled)
        {
            return 1;
        }

        // Raising progress to animDamp gives a slow start and fast finish: with 4, half-way
        // progress becomes 0.0625.
        float input = Mathf.Clamp01((time - (element * animGap) - animDelay) * animSpeed);
        return Mathf.Pow(input, animDamp);
    }

    public float GetLoadQuadTime(int element)
    {
        if (!enabled)
        {
            return 1;
        }

        // The parabola −x² / r + (r + 1) / r · x gives 0 at x = 0 and 1 at x = 1; with jumpRatio
        // 0.5 it is −2x² + 3x, peaking at 1.125 when x = 0.75.
        float input = Mathf.Clamp01((time - (element * animGap) - animDelay) * animSpeed);

        //Hardcodded height peak in 1/2 of X displacement. To parametrice should be transformed using follow formula
        //y=c(x-k)^2+m;c<0;k,m>0 where k is a magnitude of displacement, m is a height of peak and c ratio

        return (-(Mathf.Pow(input, 2)) / jumpRatio) + ((jumpRatio + 1) / jumpRatio * input);
    }

    public float GetLoadTime(int element)
    {
        if (!enabled)
        {
            return 1;
        }

        return Mathf.Clamp01((time - (element * animGap) - animDelay) * animSpeed);
    }

    public float GetUnloadTime()
    {
        if (!enabled)
        {
            return 1;
        }

        // Unload progress ignores element index and delay, reaching 1 after 1 / animSpeed = 0.2 s
        // by default.
        return Mathf.Clamp01(time * animSpeed);
    }

    public float GetDispY()
    {
        return yDisplacement;
    }

    public bool IsAnimating()
    {
        return enabled;
    }
}
