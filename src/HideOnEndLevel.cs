/*
 * Deactivates its own game object when the end ball killed event fires; it unsubscribes on
 * destroy.
 */
using UnityEngine;


public class HideOnEndLevel : MonoBehaviour
{
    void Awake()
    {
        EventDispatcher.onEndBallKilled += OnEndLevel;
    }

    void OnDestroy()
    {
        EventDispatcher.onEndBallKilled -= OnEndLevel;
    }

    private void OnEndLevel()
    {
        gameObject.SetActive(false);
    }
}
