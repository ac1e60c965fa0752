/*
 * Spawns mobPrefab in bursts. While enabled, it releases one mob every mobSpawnCooldown seconds up
 * to burstLength, then waits burstCooldown, and repeats for bursts bursts. After that it disables
 * itself and deactivates the animator once closeTime has passed. When waveControllerPrefab is set,
 * each burst gets a pooled WaveController sized to burstLength that receives every mob of that
 * burst. Rewind events pause Update, and PoolStart's Clear leaves the spawner disabled until
 * EnableSpawner is called.
 */
using System.Collections;
using UnityEngine;

/// <summary>
/// Spawner for making simultaneous birth of young spawner, by spawning a group of mobPrefab.
/// WaveController of this simultaneous birth must be referenced and instatiate in waveControllerPrefab slot made for that.
/// 
/// The "TeletransportSpawner" prefab should be the one choosed as mobPrefab, and the "ShadowSpawner" prefab
/// should be chosen as waveControllerPrefab
/// </summary>
public class WavesSpawner : MonoBehaviour, ISpawnerLogic, IPoolable
{
	[SerializeField] private bool logSpawn;
	[SerializeField]  private GameObject mobPrefab;
	[SerializeField]  private int burstLength;
	[SerializeField]  private float mobSpawnCooldown;
	[SerializeField]  private float burstCooldown;
	[SerializeField]  private int bursts;
	[SerializeField]  private float closeTime;

	[SerializeField]  private GameObject waveControllerPrefab;
		  
	[SerializeField] private GameObject spawnerAnimator = null;

    private ISpawnerAnimator animator;
    private Spawner spawner;
	private WaveController waveController;
	
	private int mobCount;
	private int burstCount;
	private float mobSpawnTime;
	private float burstTime;
    private bool rewind;

    void Awake()
    {
        spawner = gameObject.AddComponent<Spawner>();
        spawner.mobPrefab = mobPrefab;
       
		// Without an assigned object, the animator is looked up on this object.
		if(spawnerAnimator == null)
		{
			spawnerAnimator = gameObject;
		}
		animator = spawnerAnimator.GetComponent<ISpawnerAnimator>();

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
        rewind = false;
    }

    public void PoolStart(bool firstTime)
	{
		Clear();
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
        enabled = true;

        if (animator != null)
        {
            animator.Activate();
        }
    }

    public void DisableSpawner()
    {
        enabled = false;

        // Coroutine needed in order to wait for spawned mob to spawn
        if (gameObject.activeInHierarchy)
        {
            // Coroutines cannot start on an inactive object. Passing false only delays the
            // animator's Deactivate by closeTime.
            StartCoroutine(ClosePortal(false));
        }
    }
	
	void Update ()
	{
        if (rewind)
        {
            return;
        }

		if(burstCount >= bursts)
		{
			// enabled is set to false before the first yield, so Update stops and only one closing
			// coroutine runs.
			StartCoroutine(ClosePortal(true));
        }
		else
		{
			if(mobCount < burstLength)
			{
        		// Time is added and checked in the same frame. With a cooldown of 0.5 and frames
        		// of 0.3, the second frame reaches 0.6, spawns, and carries 0.1 over.
        		mobSpawnTime += Time.deltaTime;
				if(mobSpawnTime >= mobSpawnCooldown)
				{
					// A mobCount of zero marks the first mob of a burst, so each burst gets its
					// own controller.
					if (waveControllerPrefab && mobCount == 0)
					{
						waveController = Pool.Instantiate(waveControllerPrefab).GetComponent<WaveController>();
						waveController.waveLength = burstLength;
					}

					mobCount++;
					mobSpawnTime -= mobSpawnCooldown;
					var mob = spawner.SpawnMob().GetComponent<Mob>();
					// GetComponent returns null when the spawned object has no Mob, and such a mob
					// is not added to the wave.
					if (waveController && mob)
					{
						waveController.Add(mob);
					}
					// The reference is dropped after the last mob so the next burst creates a
					// fresh controller.
					if (mobCount == burstLength)
					{
						waveController = null;
					}

				}
			}
			else
			{
				// The leftover spawn time counts toward the burst wait. For example, 0.1 left over
				// with a burstCooldown of 2 needs 1.9 more seconds.
				burstTime += mobSpawnTime;
				mobSpawnTime = 0.0f;

        		burstTime += Time.deltaTime;
				if(burstTime >= burstCooldown)
				{
					mobCount = 0;
					burstTime -= burstCooldown;
					burstCount++;
				}
			}
		}
	}
	
	private IEnumerator ClosePortal(bool disable)
	{
        if (disable)
        {
            enabled = false;
        }
        yield return new WaitForSeconds(closeTime);

        if (animator != null)
        {
            animator.Deactivate();
        }
    }
	
	/// <summary>
	/// Resets every counter and disables the spawner, which then restarts only through
	/// EnableSpawner.
	/// </summary>
	public void Clear()
	{
        enabled = false;
		mobCount = 0;
		mobSpawnTime = 0.0f;
		burstTime = 0.0f;
		burstCount = 0;
	}

	public void SetSpawnCallback(Spawner.SpawnCallback callback)
	{
		spawner.spawnCallback = callback;
	}
}
