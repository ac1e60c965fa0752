/*
 * Spawns one mob when this object is first damaged and passes the damage it took on to that mob.
 * OnDamage stores the damage and the dealer, disables the local collider, and calls EnableSpawner,
 * which spawns through RequestStickers and DoSpawn only while the spawned flag is unset. PoolStart
 * routes the Spawner's callback to OnSpawned. OnSpawned forwards the mob to the callback given in
 * SetSpawnCallback, applies the stored damage, and raises KilledMiniBossSpawner if that damage
 * leaves the mob with no life. Rewind end, restart and pool destroy turn the collider back on, and
 * Clear resets the state.
 */
using UnityEngine;
using System.Collections.Generic;
using WellFired.Shared;

public class MiniBossSpawner : MonoBehaviour, ISpawnerLogic, IDamageReceptor, IPoolable
{
    [SerializeField] private GameObject mobPrefab;

    private ISpawnerAnimator animator;
    private Spawner spawner;
    private Spawner.SpawnCallback spawnCallback;

    private Collider localCollider;

    private bool spawned;
    private float lifeLoss;
    private GameObject lifeLossDealer;

    void Awake()
    {
        animator = GetComponent<ISpawnerAnimator>();
        spawner = gameObject.AddComponent<Spawner>();
        // GetMobPrefab is called again in DoSpawn, so a subclass's choice is made at spawn time,
        // not only here.
        spawner.mobPrefab = GetMobPrefab();
        localCollider = GetComponent<Collider>();

        EventDispatcher.onEndRewind += EndRewind;
        EventDispatcher.onRestart += EndRewind;
    }

    void OnDestroy()
    {
        EventDispatcher.onEndRewind -= EndRewind;
        EventDispatcher.onRestart -= EndRewind;
    }

    public void PoolAwake(bool firstTime)
    {
        Clear();
    }

    public void PoolStart(bool firstTime)
    {
        // The Spawner always calls OnSpawned. The external callback is kept in spawnCallback and
        // invoked from there, so the damage forwarding is not replaced.
        spawner.spawnCallback = OnSpawned;
    }

    public virtual void PoolOnDestroy(bool realDestroy)
    {
        localCollider.enabled = true;
    }

    public void Clear()
    {
        lifeLoss = 0;
        lifeLossDealer = null;
        spawned = false;
        if (animator != null)
        {
            animator.Deactivate();
        }
    }

    public void EnableSpawner()
    {
        // One spawn per pooled use: the spawned flag is cleared only by Clear, which runs in
        // PoolAwake.
        if(!spawned)
        {
            spawned = true;
            RequestStickers();
        }
    }

    private void DoSpawn()
    {
        spawner.mobPrefab = GetMobPrefab();
        spawner.SpawnMob();

        if (animator != null)
        {
            animator.Activate();
        }
    }

    public void DisableSpawner()
    {
        if (animator != null)
        {
            animator.Deactivate();
        }
    }

    public void SetSpawnCallback(Spawner.SpawnCallback callback)
    {
        spawnCallback = callback;
    }

    private void OnSpawned(GameObject mob)
    {
        if(spawnCallback != null)
        {
            spawnCallback(mob);
        }

        IDamageReceptor receptor = mob.GetComponent<IDamageReceptor>();
        // If EnableSpawner ran without any prior damage, lifeLossDealer is null and the mob keeps
        // full life.
        if (receptor != null && lifeLossDealer != null)
        {
            receptor.OnDamage(lifeLoss, lifeLossDealer);
            Alive alive = mob.GetComponent<Alive>();
            // For example, a stored lifeLoss of 10 against a mob with 8 life leaves 0 or less, so
            // the spawner counts as killed.
            if (alive != null && alive.GetCurrentLife() <= 0.0f)
            {
                EventDispatcher.KilledMiniBossSpawner(gameObject);
            }
        }
    }

    public void OnDamage(float damage, GameObject dealer)
    {
        lifeLossDealer = dealer;
        lifeLoss = damage;
        localCollider.enabled = false; // avoid being hit again
        EnableSpawner();
    }


    public bool ReflectBullets()
    {
        return false;
    }
    public bool RandomReflection()
    {
        return false;
    }

    /// <summary>
    /// Default choice is the serialized prefab. Subclasses override this to pick another one.
    /// </summary>
    protected virtual GameObject GetMobPrefab()
    {
        return mobPrefab;
    }

    private void EndRewind()
    {
        localCollider.enabled = true;
    }

    private void RequestStickers()
    {
        List<StickerSlot> availableSlots = new List<StickerSlot>();
        foreach (StickerSlot slot in GetComponentsInChildren<StickerSlot>())
        {
            if (slot.status == StickerSlot.Status.Available)
            {
                availableSlots.Add(slot);
            }
        }
        DoSpawn();
    }

}
