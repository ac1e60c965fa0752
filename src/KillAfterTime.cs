/*
 * Kills the object through its killable component once it has existed for the given number of
 * seconds, pausing the count while rewinding.
 */
using UnityEngine;

[RequireComponent(typeof(IKillable))]
public class KillAfterTime : MonoBehaviour, IPoolable
{
    public float seconds;
    public bool killByDamage;

    float timer;

    private void Start()
    {
        timer = 0;
    }

    public void PoolStart(bool firstTime)
    {
        // Reset again here so a recycled object counts from zero.
        timer = 0;
    }

    public void PoolAwake(bool firstTime) { }

    public void PoolOnDestroy(bool realDestroy) { }

    private void Update()
    {
        if (Rewinder.isRewinding)
            return;

        // Once timer reaches seconds this branch is skipped, so Kill is called only once. With
        // seconds 2, it fires on the first frame where the accumulated time reaches 2.
        if (timer < seconds)
        {
            timer += Time.deltaTime;

            if (timer >= seconds)
            {
                GetComponent<IKillable>().Kill(killByDamage);
            }
        }
    }
}
