/*
 * Creates pooled copies of mobPrefab at this object's position and parents them under a shared
 * static container per level. It then passes each copy to an optional callback. The boss getters
 * read the prefab's BossLife and fall back to 0 when it has none.
 */
using UnityEngine;

public class Spawner : MonoBehaviour, IPoolable
{
    public delegate void SpawnCallback(GameObject spawned);

    private const string MOBS_PARENT_NAME = "MobsParent";

    public GameObject mobPrefab;

    private GameObject mobsParent;
    public SpawnCallback spawnCallback;

    private static GameObject _mp;

    private static GameObject GetMobParent(int level)
    {
        // The cached container is replaced whenever its name no longer matches the current level,
        // e.g. level 3 needs "MobsParent3". The previous container is only dropped from the cache.
        if (_mp == null || _mp.name != MOBS_PARENT_NAME + level)
        {
            _mp = new GameObject(MOBS_PARENT_NAME + level);
            _mp.AddComponent<ChildrenCleaner>();
        }
        return _mp;
    }

    public static void OnMobParentDestroy(GameObject mobParent)
    {
        if (_mp == mobParent)
        {
            _mp = null;
        }
    }

    public void PoolStart(bool firstTime)
    {
        // Enemies have to always have the same parent.
        // If we move this code to PoolAwake, enemy parents will change all the time 
        // (because some calls to PoolStart are delayed)
        // and we want to avoid this
        mobsParent = GetMobParent(LevelInfo.GetInstance().GetLevelNbr());
    }

    public void PoolAwake(bool firstTime)
    {
        // Resets the callback on every pool reuse, so a recycled spawner starts without a previous
        // owner's callback.
        spawnCallback = null;
    }

    public void PoolOnDestroy(bool realDestroy)
    {
    }

    public GameObject SpawnMob()
    {
        // The fallback covers a missing or destroyed container, for example before PoolStart has
        // run.
        Transform parent = mobsParent ? mobsParent.transform : GetMobParent(LevelInfo.GetInstance().GetLevelNbr()).transform;

        GameObject mob = Pool.Instantiate(mobPrefab);
        mob.transform.position = transform.position;
        mob.transform.SetParent(parent);

        if (spawnCallback != null)
        {
            spawnCallback(mob);
        }

        return mob;
    }

    public float GetBossProbability()
    {
        var bossLife = mobPrefab.GetComponent<BossLife>();
        if (bossLife != null && !bossLife.Equals(null))
            return bossLife.GetProbability();
        return 0.0f;
    }

    public int GetBossStepInit()
    {
        var bossLife = mobPrefab.GetComponent<BossLife>();
        if (bossLife != null && !bossLife.Equals(null))
            return bossLife.GetStepsToBossInit();
        return 0;
    }

    public int GetBossStepInc()
    {
        var bossLife = mobPrefab.GetComponent<BossLife>();
        if (bossLife != null && !bossLife.Equals(null))
            return bossLife.GetStepsToBossInc();
        return 0;
    }

    public int GetBossStepCap()
    {
        var bossLife = mobPrefab.GetComponent<BossLife>();
        if (bossLife != null && !bossLife.Equals(null))
            return bossLife.GetStepsToBossCap();
        return 0;
    }
}
