using TaldeDex;
using UnityEngine;

/// <summary>
/// This script is responsible for collecting the behaviour of the coins in the level
/// 
/// </summary>

public class Coin : MonoBehaviour, IPoolable {

    [SerializeField]
    private int value = 1;

    /// <summary>
    /// Each spawn from the pool grants value coins once, on PoolStart.
    /// </summary>
    public void PoolStart(bool firstTime) {
        EventDispatcher.CoinGained(value, true);
    }

    public void PoolAwake(bool firstTime) {
    }

    public void PoolOnDestroy(bool realDestroy) {
    }
}
