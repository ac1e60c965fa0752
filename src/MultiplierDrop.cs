/*
 * Reports its configured multiplier amount through EventDispatcher as soon as the pool starts it,
 * then returns itself to the pool at once.
 */
using UnityEngine;

public class MultiplierDrop : MonoBehaviour, IPoolable
{
    [SerializeField] private int amount;

    #region Pooling

    public void PoolAwake(bool firstTime)
    {

    }

    public void PoolStart(bool firstTime)
    {
        EventDispatcher.MultiplierGained(amount);
        Pool.Destroy(gameObject);
    }

    public void PoolOnDestroy(bool realDestroy)
    {

    }

    #endregion
}
