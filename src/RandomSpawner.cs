/*
 * Spawns a random prefab from mobPrefab at intervals spread around mediaTime, using a seeded
 * System.Random so the intervals and picks repeat for a given seed. Awake builds one Spawner per
 * prefab on a child object, then Init picks a seed and calls Clear. Clear restarts the generator,
 * sets the first wait to initialRemainingTime and sets enabled from startEnabled. Update counts
 * the time down and, when it reaches zero, draws the next interval and then a prefab index. Rewind
 * events pause Update.
 */
using UnityEngine;
using System;

/// <summary>
/// Spawns different types of mobs
/// </summary>
public class RandomSpawner : MonoBehaviour, ISpawnerLogic, IPoolable
{
    private const string SPAWNERS_NAME = "Spawners";

    [SerializeField] private GameObject[] mobPrefab;
    [SerializeField] private float mediaTime;
	[SerializeField] private float widthTime;
    [SerializeField] private bool startEnabled = false; //!< If true, spawn when Clear is called, otherwise require EnableSpawner to be called first
    [SerializeField] private float initialRemainingTime; //!< Time to wait before starting to spawn the first mob
    [SerializeField] private bool randomizeSeed = true;

    private ISpawnerAnimator animator; //!< Removes the spawner when the time comes.

    private System.Random randomGenerator; //!< RNG
	private Spawner[] spawners; //!< Spawn utility
    private int seed; //!< Seed given when Clear is called
	private float remainingTime; //!< Time before spawning
    private bool rewind; //!< Determines whether the game is in a rewind state, defer of any play logic.


    void Awake()
    {
        animator = GetComponent<ISpawnerAnimator>();

        EventDispatcher.onStartRewind += StartRewind;
        EventDispatcher.onEndRewind += StopRewind;
        EventDispatcher.onRestart += StopRewind;

        SetupSpawners();
        Init();
    }

    void OnDestroy()
    {
        EventDispatcher.onStartRewind -= StartRewind;
        EventDispatcher.onEndRewind -= StopRewind;
        EventDispatcher.onRestart -= StopRewind;
    }

    public void PoolAwake(bool firstTime)
    {
        if(!firstTime)
        {
            // Pool reuse runs Init again, so with randomizeSeed each reuse gets a fresh seed.
            // Awake already covers the first use.
            Init();
        }
    }

    public void PoolStart(bool firstTime)
	{
		
	}

	public void PoolOnDestroy(bool realDestroy)
	{
	}

    private void Init()
    {
        if (randomizeSeed)
        {
            seed = UnityEngine.Random.Range(0, int.MaxValue);
        }
        else
        {
            // Otherwise the seed comes from the Seeder, keyed by this object's name.
            seed = Seeder.GetInstance().GetSeed(gameObject.name);
        }

        Clear();
    }

    private void SetupSpawners()
    {
        spawners = new Spawner[mobPrefab.Length];

        GameObject spawnersParent = new GameObject(SPAWNERS_NAME);
        spawnersParent.transform.SetParent(transform);
        spawnersParent.transform.localPosition = Vector3.zero;

        for (int i = 0; i < mobPrefab.Length; ++i)
        {
            // All Spawners sit on the same child object, and index i holds mobPrefab[i], so a
            // drawn index maps directly to a prefab.
            spawners[i] = spawnersParent.AddComponent<Spawner>();
            spawners[i].mobPrefab = mobPrefab[i];
        }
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

		remainingTime -= Time.deltaTime;

        if (remainingTime <= 0f)
		{
			// Each spawn draws the interval before the index. Changing this order changes the
			// sequence produced for a fixed seed.
			ResetTimer();
            SpawnMob();
        }
	}
	
	private void ResetTimer()
	{
		if(randomGenerator == null)
		{
			randomGenerator = new System.Random(seed);
		}
		// With mediaTime 4 and widthTime 2, the interval falls in [3, 5).
		remainingTime = mediaTime + GetRandomRange(-widthTime / 2f, widthTime / 2f);
	}
	
    public void Clear()
    {
        randomGenerator = new System.Random(seed);
        // The interval drawn here is overwritten at once, but it still advances the generator, so
        // the later draws for a seed depend on this call.
        ResetTimer();
        remainingTime = initialRemainingTime;
        enabled = startEnabled;
	}

	public void SpawnMob()
	{
		// Next excludes the upper bound, so the index is always within mobPrefab.
		int randomIndex = GetRandomRange(0, mobPrefab.Length);

		spawners[randomIndex].SpawnMob();
	}
	
    /// <summary>
    /// Affects only intervals drawn after this call. The countdown already in progress keeps its
    /// value.
    /// </summary>
    public void SetMediaTime(float media)
    {
        mediaTime = media;
	}

    // Random in [min, max)
    private float GetRandomRange(float min, float max)
    {
        float num = Convert.ToSingle(randomGenerator.NextDouble());
        // NextDouble is in [0, 1). With num 0.25, min -1 and max 1, the result is -0.5.
        return num * (max - min) + min;
    }

    // [min, max)
    private int GetRandomRange(int min, int max)
    {
        return randomGenerator.Next(min, max);
    }

    public void SetSpawnCallback(Spawner.SpawnCallback callback)
	{
		// Every per-prefab Spawner reports through the same callback.
		foreach (var spawner in spawners)
		{
			spawner.spawnCallback = callback;
		}
	}
}
