/*
 * Empties its own children through the pool on new level, game over and restart, removing one
 * child per frame from a coroutine.
 */
using UnityEngine;
using System.Collections;

public class ChildrenCleaner : MonoBehaviour
{
    // Use this for initialization
    private void Start()
    {
        EventDispatcher.onNewLevel += Clean;
        EventDispatcher.onGameOver += Clean;
        EventDispatcher.onRestart += Clean;

    }

    private void OnDestroy()
    {
        EventDispatcher.onNewLevel -= Clean;
        EventDispatcher.onGameOver -= Clean;
        EventDispatcher.onRestart -= Clean;
        // On destruction it also tells Spawner that this mob parent is gone.
        Spawner.OnMobParentDestroy(gameObject);
    }

    public void Clean()
    {
        StartCoroutine(CleanCoroutine());
    }

    private IEnumerator CleanCoroutine()
    {
        while (this.transform.childCount > 0)
        {
            Pool.Destroy(this.transform.GetChild(0).gameObject);
            yield return null;
        }
    }

}
