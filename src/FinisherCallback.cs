/*
 * Forwards a finish notification to whatever handler is assigned to OnFinish, and resets that
 * handler when the object goes back to its pool.
 */
using System;
using UnityEngine;

public class FinisherCallback : MonoBehaviour, IFinisher, IPoolable
{
    public Action<GameObject> OnFinish = (a) => { };

    public void Finish(GameObject finisher)
    {
        if (OnFinish != null)
        {
            // Passes this component's own object, not the finisher argument.
            OnFinish(gameObject);
        }
    }

    public void PoolAwake(bool firstTime) { }

    public void PoolStart(bool firstTime) { }

    public void PoolOnDestroy(bool realDestroy)
    {
        // A reused instance starts with a no-op handler instead of the one set for its previous
        // use.
        OnFinish = (a) => { };
    }
}
