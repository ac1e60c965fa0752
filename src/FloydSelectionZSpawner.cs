/*
 * Spawns Z objects from a pool at zTransform every spawnRate seconds while active, which is
 * switched on when the selector animation completes and off on game over or restart.
 * FloydSelection toggles this component's enabled flag, so both must allow it.
 */
using UnityEngine;

public class FloydSelectionZSpawner : MonoBehaviour
{
    [SerializeField]
    float spawnRate;
    float lastTime;

    [SerializeField]
    GameObject ZObject;
    [SerializeField]
    Transform zTransform;
    
    bool active;

    void Awake()
    {
        EventDispatcher.onSelectorAnimationCompleted += ActivateSpawner;
        EventDispatcher.onGameOver += DeactivateSpawner;
        EventDispatcher.onRestart += DeactivateSpawner;
    }

    void OnDestroy()
    {
        EventDispatcher.onSelectorAnimationCompleted -= ActivateSpawner;
        EventDispatcher.onGameOver -= DeactivateSpawner;
        EventDispatcher.onRestart -= DeactivateSpawner;
    }

    void Update()
    {
        // Unscaled time keeps spawning going while timeScale is zero. lastTime starts at 0, so the
        // first spawn comes quickly.
        if (UnityEngine.Time.unscaledTime - lastTime >= spawnRate && active)
        {
            GameObject go = Pool.Instantiate(ZObject, zTransform.position, zTransform.rotation);
            // Keeps the world position while parenting, so each Z stays where it spawned.
            go.transform.SetParent(transform, true);
            lastTime = UnityEngine.Time.unscaledTime;
        }
    }

    void ActivateSpawner()
    {
        active = true;
    }

    void DeactivateSpawner()
    {
        active = false;
    }
}
