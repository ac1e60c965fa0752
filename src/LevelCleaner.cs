/*
 * Tears a generated level down through the pool. On restart or return to the main menu it goes at
 * once, child areas included. Otherwise CleanCoroutine runs in two passes: the first weakly
 * removes most areas over several frames, and the next destroys the whole level. PoolStart clears
 * the pass flag and the name Rename set, so a reused instance starts fresh.
 */
using UnityEngine;
using System;
using System.Collections;

public class LevelCleaner : MonoBehaviour, IPoolable
{
    private const int maxDelayMs = 30;
    private bool preCleaned;
    private string originalName;

    private void Awake()
    {
        EventDispatcher.onGameOverToMainMenu += DestroyLevel;
        EventDispatcher.onRestart += DestroyLevel;

        // Captured once so PoolStart can undo the "Old" prefix that Rename adds.
        originalName = gameObject.name;
    }

    private void OnDestroy()
    {
        EventDispatcher.onGameOverToMainMenu -= DestroyLevel;
        EventDispatcher.onRestart -= DestroyLevel;
    }

    public void PoolStart(bool firstTime)
    {
        gameObject.name = originalName;
        preCleaned = false;
    }

    public void PoolAwake(bool firstTime)
    {
    }

    public void PoolOnDestroy(bool realDestroy)
    {
    }

    private void DestroyLevel()
    {
        foreach (Area area in GetComponentsInChildren<Area>())
        {
            Pool.Destroy(area.gameObject);
        }
        Pool.Destroy(gameObject);
    }

    public IEnumerator CleanCoroutine()
    {
        DateTime lastYield = DateTime.Now;

        if( preCleaned)
        {
            Pool.Destroy(gameObject);

            yield break;
        }

        foreach (Area area in GetComponentsInChildren<Area>())
        {
            // Areas flagged keepOnFirstClean survive the first pass and go only when the whole
            // level is destroyed.
            if (!area.keepOnFirstClean)
            {
                Pool.WeakDestroy(area.gameObject);
            }

            DateTime now = DateTime.Now;

            // Yields a frame when the time since the last yield reads over maxDelayMs, so a large
            // level is cleaned across several frames.
            if ((now - lastYield).Milliseconds > maxDelayMs)
            {
                lastYield = now;
                yield return null;
            }
        }

        preCleaned = true;
    }

    public void Rename()
    {
        gameObject.name = String.Format("Old{0}", gameObject.name);
    }
}
