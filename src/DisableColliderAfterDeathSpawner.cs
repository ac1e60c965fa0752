/*
 * Spawns mobs in timed bursts and gives each spawned mob a DisableColliderAfterMobDie component,
 * set up with the Mob on this object's parent. While enabled, Update releases one mob every
 * mobSpawnCooldown seconds until burstLength mobs are out. It then waits burstCooldown before the
 * next burst, and after bursts bursts it disables itself and deactivates the animator once
 * closeTime has passed. Rewind events pause Update. PoolStart runs Clear, which leaves the
 * component disabled until EnableSpawner is called.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using WellFired.Shared;

/// <summary>
/// When first enemy dies, disable collider for any of spawned enemies
/// </summary>
public class DisableColliderAfterDeathSpawner : MonoBehaviour, ISpawnerLogic, IPoolable
{
    [SerializeField] private GameObject mobPrefab;
	[SerializeField] private int burstLength;
	[SerializeField] private float mobSpawnCooldown;
	[SerializeField] private float burstCooldown;
	[SerializeField] private int bursts;
    [SerializeField] private float closeTime;

    private ISpawnerAnimator animator;

    private Spawner spawner;
	
	private int mobCount;
	private int burstCount;
	private float mobSpawnTime;
	private float burstTime;
    private bool rewind;

    void Awake()
    {
        // The Spawner is created here, so SetSpawnCallback can only be used after Awake has run.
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
            // Coroutines cannot start on an inactive object, hence the guard. Passing false leaves
            // enabled as it is and only delays the animator's Deactivate by closeTime.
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
			// ClosePortal(true) sets enabled to false before its first yield, so Update does not
			// run again and only one closing coroutine is started.
			StartCoroutine(ClosePortal(true));
        }
		else
		{
            if(mobCount < burstLength)
			{
				if(mobSpawnTime < mobSpawnCooldown)
				{
					mobSpawnTime += Time.deltaTime;
				}
				else
				{
					mobCount++;
					// The overshoot is carried over rather than reset. With a cooldown of 0.5 and
					// an accumulated 0.52, the next interval starts at 0.02.
					mobSpawnTime -= mobSpawnCooldown;

					Mob mob = spawner.SpawnMob().GetComponent<Mob>();

					// Add component which will disable collider after mob death
                    DisableColliderAfterMobDie comp = mob.gameObject.GetComponent<DisableColliderAfterMobDie>();
                    if (!comp)
                    {
                        comp = mob.gameObject.AddComponent<DisableColliderAfterMobDie>();
                    }
                    // A pooled mob may already carry the component, so it is reused and set up
                    // again. This needs a parent transform that holds a Mob.
                    comp.SetupMobs(new Mob[] { transform.parent.GetComponent<Mob>() });
				}
			}
			else
			{
				// The leftover spawn time is folded into the burst wait, and mobSpawnTime restarts
				// at zero for the next burst.
				burstTime += mobSpawnTime;
				mobSpawnTime = 0.0f;

				if(burstTime < burstCooldown)
				{
					burstTime += Time.deltaTime;
				}
				else
				{
					// Resetting mobCount opens the next burst. Subtracting the cooldown keeps any
					// overshoot, as the per-mob timer does.
					mobCount = 0;
					burstTime -= burstCooldown;
					burstCount++;
				}
			}
		}
	}
	
	private IEnumerator ClosePortal(bool disable)
	{
        if(disable)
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
	/// Resets every counter and disables the component, so spawning resumes only through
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
