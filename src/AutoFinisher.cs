/*
 * Finishes the IFinisher on this GameObject with a null argument and sends the object back to the
 * pool, either in Awake or in Start depending on onStart. On reuse the pool callbacks do the same,
 * skipping the first time because Awake or Start has already handled it.
 */
using UnityEngine;

public class AutoFinisher : MonoBehaviour, IPoolable
{
    [SerializeField]
    private bool onStart = true;

    private IFinisher finisher;

    private void Awake()
    {
        finisher = GetComponent<IFinisher>();

        if(!onStart)
        {
            finisher.Finish(null);
            Pool.Destroy(gameObject);
        }
    }

    private void Start()
    {
        if (onStart)
        {
            finisher.Finish(null);
            Pool.Destroy(gameObject);
        }
    }

    public void PoolAwake(bool firstTime)
    {
        if (!onStart && !firstTime)
        {
            finisher.Finish(null);
            Pool.Destroy(gameObject);
        }
    }

    public void PoolStart(bool firstTime)
    {
        if (onStart && !firstTime)
        {
            finisher.Finish(null);
            Pool.Destroy(gameObject);
        }
    }

    public void PoolOnDestroy(bool realDestroy)
    {
        
    }
}
