/*
 * Reuses GameObjects instead of destroying them. Static Instantiate and Destroy route through the
 * single Pool found in the scene and fall back to plain Unity calls when none exists. Freed
 * instances are deactivated, parented under the pool and kept in per-prefab stacks keyed by the
 * prefab's instance id. Spawning pops one of these before creating a new copy. Each pooled copy
 * carries a PoolHandler that records its prefab id and runs the pool callbacks on its IPoolable
 * components.
 */
using TaldeDex;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// MonoBehaviour class to be used as singleton for object pooling.
/// </summary>
public class Pool : MonoBehaviour
{

    private RectTransform UIParent;
    private static Pool _instance;
    private static Pool instance
    {
        get
        {
            if (!_instance)
            {
                // Found lazily in the scene. The free-stack table is created here, so it exists
                // only on the found instance.
                _instance = GameObject.FindObjectOfType(typeof(Pool)) as Pool;
                if (_instance)
                {
                    _instance.freeSpawns = new Dictionary<int, Stack<GameObject>>();
                }
            }
            return _instance;
        }
    }

    private Dictionary<int, Stack<GameObject> > freeSpawns;

    private void Awake()
    {
        // A second Pool removes its own component and keeps the first one.
        if (instance != this)
        {
            Log.i("Pool instance already exists. Deleting this one.");
            Destroy(this);
            return;
        }
        // Freed UI objects are parented under this RectTransform instead of the pool's transform.
        UIParent = GetComponentInChildren<RectTransform>();
    }

    void OnDestroy()
    {
        if (_instance == this)
        {
            _instance = null;
        }
    }

    /// <summary>
    /// Equivalent of UnityEngine.Object.Instantiate() with pool support.
    /// </summary>
    public static GameObject Instantiate(GameObject prefab)
    {
        return Instantiate(prefab, prefab.transform.position, prefab.transform.rotation);
    }

    /// <summary>
    /// Equivalent of <see cref="UnityEngine.Object.Instantiate()"/> with pool support.
    /// </summary>
    public static GameObject Instantiate(GameObject prefab, Vector3 position, Quaternion rotation)
    {
        if (instance)
        {
            return instance.InstantiatePrefab(prefab, position, rotation);
        }
        else
        {
            return UnityEngine.Object.Instantiate(prefab, position, rotation) as GameObject;
        }
    }

    /// <summary>
    /// Equivalent of <see cref="UnityEngine.Object.Destroy(Object)"/> with pool support.
    /// </summary>
    public static void Destroy(GameObject spawn)
    {
        if (instance)
        {
            instance.DestroySpawn(spawn, false);
        }
        else
        {
            UnityEngine.Object.Destroy(spawn);
        }
    }

    /// <summary>
    /// Equivalent of <see cref="UnityEngine.Object.Destroy(Object)"/> with pool support.
    /// This destroy will do nothing if the object is already destroyed (or freed when using pooling).
    /// </summary>
    public static void WeakDestroy(GameObject spawn)
    {
        if (!spawn)
        {
            return;
        }

        if (instance)
        {
            instance.DestroySpawn(spawn, true);
        }
        else
        {
            UnityEngine.Object.Destroy(spawn);
        }
    }

    /// <summary>
    /// Gets the number of available (freed) instances of the given prefab.
    /// </summary>
    public static int GetAvailableAmount(GameObject prefab)
    {
        if (instance)
        {
            return instance.AvailableAmount(prefab);
        }
        return 0;
    }

    /// <summary>
    /// Destroy all the available (freed) instances of the given prefab.
    /// </summary>
    public static void DoFreePrefabPool(GameObject prefab)
    {
        if (instance)
        {
            instance.FreePrefabPool(prefab);
        }
    }

    // Instance methods, where all the logic happens.

    private GameObject InstantiatePrefab(GameObject prefab, Vector3 position, Quaternion rotation)
    {
        GameObject spawn = null;
        Stack<GameObject> free = null;
        int id = prefab.GetInstanceID();
        PoolHandler handler = null;
        bool firstTime = false;

        if (freeSpawns.TryGetValue(id, out free))
        {
            if (free.Count > 0)
            {
                // Reused copies are detached from the pool before being placed at the requested
                // position.
                spawn = free.Pop();

                spawn.transform.SetParent(null, false);
                spawn.transform.position = position;
                spawn.transform.rotation = rotation;
                handler = spawn.GetComponent<PoolHandler>();
            }
        }

        if (spawn == null)
        {
            // New copies get a PoolHandler tagged with the prefab id, which DestroySpawn later
            // uses to find the right stack.
            spawn = UnityEngine.Object.Instantiate(prefab, position, rotation) as GameObject;
            handler = spawn.AddComponent<PoolHandler>();
            handler.prefabInstanceId = id;
            firstTime = true;
        }
        // Activation comes before DoAwake, since the handler only calls poolables whose objects
        // are active in the hierarchy.
        spawn.SetActive(true);

        handler.DoAwake(firstTime);

        return spawn;
    }

    private void DestroySpawn(GameObject spawn, bool weak)
    {
        PoolHandler handler = spawn.GetComponent<PoolHandler>();

        // Weak destroys skip copies whose handler is already freed, so a second WeakDestroy
        // doesn't push the same copy again.
        if (weak && handler && handler.IsDestroyed())
        {
            return;
        }

        IPoolDestroyHandler[] poolDestroyHandlers = spawn.GetComponentsInChildren<IPoolDestroyHandler>(true);
        // Objects with neither a PoolHandler nor destroy handlers are really destroyed. Those with
        // destroy handlers but no PoolHandler only get HandleDestroy and stay in place.
        if (!handler && poolDestroyHandlers.Length == 0)
        {
            UnityEngine.Object.Destroy(spawn);
            return;
        }

        foreach (IPoolDestroyHandler poolDestroyHandler in poolDestroyHandlers)
        {
            poolDestroyHandler.HandleDestroy();
        }

        if (!handler)
        {
            return;
        }

        // Pool callbacks run before deactivation and reparenting.
        handler.DoDestroy();

        Stack<GameObject> free = null;
        // Stacks are keyed by the originating prefab id and created on first free, so each copy
        // returns to the stack of the prefab it came from.
        if (!freeSpawns.TryGetValue(handler.prefabInstanceId, out free))
        {
            free = new Stack<GameObject>();
            freeSpawns.Add(handler.prefabInstanceId, free);
        }
        free.Push(spawn);

        spawn.SetActive(false);
        if (spawn.GetComponent<RectTransform>() != null)
        {
            spawn.transform.SetParent(UIParent, false);
        }
        else
        {
            spawn.transform.SetParent(this.transform, false);
        }
    }

    public int AvailableAmount(GameObject prefab)
    {
        Stack<GameObject> free = null;
        int id = prefab.GetInstanceID();
        if (freeSpawns.TryGetValue(id, out free))
        {
            return free.Count;
        }
        return 0;
    }

    public void FreePrefabPool(GameObject prefab)
    {
        Stack<GameObject> free = null;
        int id = prefab.GetInstanceID();
        if (freeSpawns.TryGetValue(id, out free))
        {
            // Only freed copies are destroyed; copies still in use stay alive and can be pooled
            // later.
            foreach (GameObject spawn in free)
            {
                UnityEngine.Object.Destroy(spawn);
            }
            free.Clear();
        }
    }

}
