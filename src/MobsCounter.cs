/*
 * Counts enemies spawned and killed since the last new level or player death, and turns the counts
 * into a kill ratio.
 */
using UnityEngine;

public class MobsCounter : MonoBehaviour
{
    private int spawnedMobs = 0;
    private int killedMobs = 0;

    private void Awake()
    {
        EventDispatcher.onEnemySpawned += MobSpawned;
        EventDispatcher.onEnemyKilled += MobKilled;
        EventDispatcher.onNewLevel += Clear;
        EventDispatcher.onPlayerDie += Clear;

        Clear();
    }

    private void OnDestroy()
    {
        EventDispatcher.onEnemySpawned -= MobSpawned;
        EventDispatcher.onEnemyKilled -= MobKilled;
        EventDispatcher.onNewLevel -= Clear;
        EventDispatcher.onPlayerDie -= Clear;
    }

    /// <summary>
    /// With no spawns the ratio is 1. Otherwise it is kills over spawns clamped to 0..1, so 3 of 4
    /// gives 0.75 and kills above spawns still give 1.
    /// </summary>
    public float GetKillRatio()
    {
        if (spawnedMobs == 0)
        {
            return 1.0f;
        }

        float ratio = (float)killedMobs / (float)spawnedMobs;
        return Mathf.Clamp01(ratio);
    }

    private void MobSpawned(GameObject enemy)
    {
        ++spawnedMobs;
    }

    private void MobKilled(GameObject enemy)
    {
        ++killedMobs;
    }

    private void Clear()
    {
        spawnedMobs = 0;
        killedMobs = 0;
    }
}
