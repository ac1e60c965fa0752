/*
 * Keeps a set of live shootable objects by listening to spawn and destroy events. After each
 * change it rebuilds an array snapshot, which readers get through Set without touching the hash
 * set.
 */
using System.Collections.Generic;
using UnityEngine;

public class ShootableSet : Singleton<ShootableSet>
{
    HashSet<GameObject> shootables;
    /// <summary>
    /// Starts empty so that Set never returns null before the first event.
    /// </summary>
    GameObject[] shootablesArray = new GameObject[0];

    protected override void Awake()
    {
        base.Awake();

        shootables = new HashSet<GameObject>();

        EventDispatcher.onShootableSpawned += OnShootableSpawned;
        EventDispatcher.onShootableDestroyed += OnShootableDestroyed;
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();

        EventDispatcher.onShootableSpawned -= OnShootableSpawned;
        EventDispatcher.onShootableDestroyed -= OnShootableDestroyed;
    }

    void OnShootableSpawned(GameObject shootable)
    {
        // The hash set ignores a duplicate spawn, but the array is still rebuilt.
        shootables.Add(shootable);
        UpdateShootablesArray();
    }

    void OnShootableDestroyed(GameObject shootable)
    {
        if (shootables.Contains(shootable))
        {
            shootables.Remove(shootable);
            UpdateShootablesArray();
        }
    }

    void UpdateShootablesArray()
    {
        // Makes a new array each time, so an array already handed out is not changed by later
        // events.
        shootablesArray = new GameObject[shootables.Count];
        shootables.CopyTo(shootablesArray);
    }

    // PUBLIC ACCESSORS

    public GameObject[] Set
    {
        get { return shootablesArray; }
    }
}
