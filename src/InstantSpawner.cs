using UnityEngine;

/// <summary>
/// Spawners which immediately spawns an object after specified number of seconds
/// </summary>
public class InstantSpawner : MonoBehaviour, ISpawnerLogic, IPoolable
{
    [SerializeField] private GameObject mobPrefab; //!< Mob to instantiate
    [SerializeField] private float waitTime; //!< Time to wait before spawning the mob
    [SerializeField] private bool startEnabled = false; //!< If true, spawn when Clear is called, otherwise require EnableSpawner to be called first

    private ISpawnerAnimator animator; //!< Removes the spawner when the time comes.


    private Spawner spawner; //!< Spawn utility
    private float elapsedTime; //!< Elapsed time between start and spawning of the mob
    private bool rewind; //!< Determines whether the game is in a rewind state, defer of any play logic.

    void Awake()
    {
        spawner = gameObject.AddComponent<Spawner>();
        spawner.mobPrefab = mobPrefab;
       
        animator = GetComponent<ISpawnerAnimator>();

        EventDispatcher.onStartRewind += StartRewind;
        EventDispatcher.onEndRewind += StopRewind;
        EventDispatcher.onRestart += StopRewind;
    }

    void OnDestroy()
    {
        EventDispatcher.onStartRewind -= StartRewind;
        EventDispatcher.onEndRewind -= StopRewind;
        EventDispatcher.onRestart -= StopRewind;
    }

    public void PoolAwake(bool firstTime)
    {
        elapsedTime = 0.0f;
        // Pool reuse honours startEnabled, as Clear does, with the timer back at zero.
        enabled = startEnabled;
        rewind = false;
    }

    public void PoolStart(bool firstTime)
    {

    }

    public void PoolOnDestroy(bool realDestroy)
    {

    }

    private void StartRewind()
    {
        rewind = true;
    }

    private void StopRewind()
    {
        rewind = false;
    }
	
    public void EnableSpawner()
    {
        // With startEnabled, Clear has already enabled it, so this neither re-enables nor
        // activates the animator.
        if (startEnabled)
        {
            return;
        }

        enabled = true;

        if (animator != null)
        {
            animator.Activate();
        }
    }

    public void DisableSpawner()
    {
        enabled = false;
    }

    void Update()
    {
        if (rewind)
        {
            return;
        }

        elapsedTime += Time.deltaTime;
        // Fires once: disabling stops Update, and elapsedTime is only reset by Clear or PoolAwake.
        if (elapsedTime > waitTime)
        {
            enabled = false;
            spawner.SpawnMob();
        }
    }

    public void Clear()
    {
        elapsedTime = 0.0f;
        enabled = startEnabled;
    }

	public void SetSpawnCallback(Spawner.SpawnCallback callback)
	{
		spawner.spawnCallback = callback;
	}
}
