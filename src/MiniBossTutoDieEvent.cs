/*
 * Sends a tutorial analytics event when the Mob on this object or a parent dies. The onDie
 * subscription made in PoolStart is removed in PoolOnDestroy, which tolerates a missing Mob.
 */
using UnityEngine;
using TaldeDex;

public class MiniBossTutoDieEvent : MonoBehaviour, IPoolable
{
    public void PoolAwake(bool firstTime)
    {
    }

    public void PoolStart(bool firstTime)
    {
        GetComponentInParent<Mob>().onDie += OnDie;
    }

    public void PoolOnDestroy(bool realDestroy)
    {
        Mob mob = GetComponentInParent<Mob>();
        if(mob != null)
        {
            mob.onDie -= OnDie;
        }
    }

    private void OnDie(Mob mob, bool killByDamage)
    {
        Services.GetInstance().GetAnalytics().SendEvent("Tutorial", "TutoLevel3", "Tuto3ConeDeath", 0L);
    }
}
