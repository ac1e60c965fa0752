/*
 * Drives pool lifecycle callbacks for one pooled copy. DoAwake collects the IPoolable components,
 * including inactive ones, and resets per-component flags. Each Update then calls PoolAwake and
 * PoolStart once on every component whose object is active, and disables the handler once both
 * counts reach zero. DoDestroy marks the copy freed, notifies every IPoolable through
 * PoolOnDestroy and clears firstTime, so callbacks after the first reuse receive false.
 */
using TaldeDex;
using UnityEngine;

public class PoolHandler : MonoBehaviour
{
    [HideInInspector]
    public int prefabInstanceId;

    private IPoolable[] poolables;
    private bool[] poolablesAwakeCalled;
    private bool[] poolablesStartCalled;
    private int remainingAwakes;
    private int remainingStarts;
    private bool alive;
    private bool firstTime = true;

    public void DoAwake(bool firstTime)
    {
        poolables = GetComponentsInChildren<IPoolable>(true);
        poolablesAwakeCalled = new bool[poolables.Length];
        poolablesStartCalled = new bool[poolables.Length];
        remainingAwakes = poolables.Length;
        remainingStarts = poolables.Length;
        enabled = true;
        alive = true;
        // Only awakes run here; starts wait for the next Update, so each component sees PoolAwake
        // before PoolStart.
        this.CallRemainingAwakes();
    }

    void Update()
    {
        this.CallRemainingAwakes();
        this.CallRemainingStarts();
        
        if (remainingAwakes == 0 && remainingStarts == 0)
        {
            enabled = false;
        }
    }

    void CallRemainingAwakes()
    {
        if (poolables == null || poolablesAwakeCalled == null)
        {
            return;
        }

        for (int i = 0; i < poolables.Length; i++)
        {
            if (poolables[i] != null)
            {
                Behaviour behaviour = poolables[i] as Behaviour;
                // Equals(null) catches Unity objects destroyed while the reference is still set.
                // Components on inactive objects are retried on later frames.
                if (behaviour != null
                    && !behaviour.Equals(null)
                    && behaviour.gameObject != null
                    && !behaviour.gameObject.Equals(null)
                    && behaviour.gameObject.activeInHierarchy
                    && !poolablesAwakeCalled[i])
                {
                    poolables[i].PoolAwake(firstTime);
                    poolablesAwakeCalled[i] = true;
                    remainingAwakes--;
                }
            }
        }
    }

    void CallRemainingStarts()
    {
        if (poolables == null || poolablesStartCalled == null)
        {
            return;
        }

        for (int i = 0; i < poolables.Length; i++)
        {
            if (poolables[i] != null)
            {
                Behaviour behaviour = poolables[i] as Behaviour;
                if (behaviour != null
                    && !behaviour.Equals(null)
                    && behaviour.gameObject != null
                    && !behaviour.gameObject.Equals(null)
                    && behaviour.gameObject.activeInHierarchy
                    && !poolablesStartCalled[i])
                {
                    poolables[i].PoolStart(firstTime);
                    poolablesStartCalled[i] = true;
                    remainingStarts--;
                }
            }
        }
    }

    void OnDestroy()
    {
        alive = true;
        // A real Unity destroy still notifies the poolables, with realDestroy set to true.
        DoDestroy(true);
    }

    public void DoDestroy(bool realDestroy = false)
    {
        // Warns when a copy is freed twice but still runs the callbacks.
        if (!alive)
        {
            Log.w("GameObject {0}:{1} is already destroyed", gameObject.name,  gameObject.GetInstanceID());
        }
        alive = false;
        firstTime = false;
        // The components are collected again, so ones added since spawning are notified too.
        poolables = GetComponentsInChildren<IPoolable>(true);
        foreach (IPoolable poolable in poolables)
        {
            poolable.PoolOnDestroy(realDestroy);
        }
    }

    public bool IsDestroyed()
    {
        return !alive;
    }
}
