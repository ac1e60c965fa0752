/*
 * After a delay, spawns a pooled prefab at the input-controlled avatar's position plus an offset.
 * This happens when the pool starts the object (if executeAtStart is set) or whenever Execute is
 * called.
 */
using UnityEngine;

public class InstaciateAtControlledAvatar : MonoBehaviour, IPoolable
{
    public GameObject parent;
    public GameObject prefab;
    public Vector3 displacement;
    public float delay;
    [SerializeField]
    private bool executeAtStart;

    public void PoolStart(bool firstTime)
    {
        if (executeAtStart)
        {
            Execute();
        }
    }

    public void PoolAwake(bool firstTime)
    {
    }

    public void PoolOnDestroy(bool realDestroy)
    {
    }

    public void Execute()
    {
        // Each call adds a new DelayedAction component, so repeated calls schedule separate
        // delayed spawns.
        DelayedAction delayedAction = gameObject.AddComponent<DelayedAction>();
        delayedAction.Execute(() => {
            Instanciate();
        }, delay);
    }

    private void Instanciate()
    {
        // The avatar's position is read when the delay ends, not when Execute was called.
        GameObject instanciate = Pool.Instantiate(prefab, Avatar.GetInputControlledAvatar().transform.position + displacement, Quaternion.identity);
        if (parent != null)
            instanciate.transform.SetParent(parent.transform);
    }
}
