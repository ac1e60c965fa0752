/*
 * Counts down a lifetime in scaled or unscaled time. It then calls Finish(null) on each IFinisher
 * on the object and hands the object back to the pool, which restores the starting value.
 */
using UnityEngine;

public class LifeTime : MonoBehaviour, IPoolable
{
    public float seconds;
    public bool unscaledTime;
    /// <summary>
    /// Copy taken in Awake so that a reused object counts down its full lifetime again.
    /// </summary>
    private float originalSeconds;

    void Awake ()
    {
        originalSeconds = seconds;
    }

    public void PoolStart(bool firstTime)
    {
    }

    public void PoolAwake(bool firstTime)
    {
    }

    public void PoolOnDestroy(bool realDestroy)
    {
        seconds = originalSeconds;
    }

    void Update ()
    {
        // A lifetime of zero or less never expires. Once the timer expires it stays below zero
        // until PoolOnDestroy resets it.
        if (seconds > 0)
        {
            seconds -= unscaledTime ? Time.unscaledDeltaTime : Time.deltaTime;
            if (seconds <= 0)
            {
                IFinisher[] finishers = GetComponents<IFinisher>();

                foreach (IFinisher finisher in finishers)
                {
                    finisher.Finish(null);
                }

                Pool.Destroy(gameObject);
            }
        }
    }
}
