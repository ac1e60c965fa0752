/*
 * Prewarms the object pool. Prefabs are registered with target counts, and UpdateStacks starts a
 * coroutine that creates the missing instances over several frames and then hands them all back to
 * the pool. Any registration change during a pass sets a flag, so the pass discards its work and
 * starts over.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class PoolStack : Singleton<PoolStack>
{
    /// <summary>
    /// Time budget in milliseconds between yields of the coroutine.
    /// </summary>
    private const int maxDelayMs = 25;
    [SerializeField]
    private StackSpecs stackConfig;

    private bool running;
    /// <summary>
    /// Keyed by prefab instance id, so adding the same prefab twice adds the amounts together.
    /// </summary>
    private Dictionary<int, StackSpecs> stacks;
    private bool updated = true;

    protected override void Awake()
    {
        base.Awake();
        stacks = new Dictionary<int, StackSpecs>();
    }

    public void Add(GameObject prefab, int amount)
    {
        int key = prefab.GetInstanceID();
        updated = true;
        if (stacks.TryGetValue(key, out StackSpecs specs))
        {
            specs.amount += amount;
            // StackSpecs is a struct, so the changed copy must be written back into the
            // dictionary.
            stacks[key] = specs;
        }
        else
        {
            specs = new StackSpecs();
            specs.prefab = prefab;
            specs.amount = amount;
            stacks[key] = specs;
        }
    }

    public void Clear()
    {
        foreach (var stack in stacks)
        {
            // Frees each registered prefab's pool before the registrations are dropped.
            Pool.DoFreePrefabPool(stack.Value.prefab);
        }

        stacks.Clear();
        // Tells a running pass to restart so it uses the emptied registrations.
        updated = true;
    }

    public void UpdateStacks()
    {
        if (!running)
        {
            // Only one pass runs at a time. A call made during a pass depends on the updated flag
            // instead.
            StartCoroutine(StackObj());
        }
    }

    private IEnumerator StackObj()
    {
        running = true;
        updated = false;

        // Waits one frame before doing any work.
        yield return null;

        DateTime lastYield = DateTime.Now;

        Queue<GameObject> objects = new Queue<GameObject>();

        // Iterates over a copy, so Add or Clear during a yield does not break the enumeration.
        foreach (var pair in new List<KeyValuePair<int, StackSpecs>>(stacks))
        {
            StackSpecs specs = pair.Value;
            // Only the shortfall is created: a target of 10 with 4 available spawns 6. A negative
            // result spawns none.
            int amount = specs.amount - Pool.GetAvailableAmount(specs.prefab);

            for (int i = 0; i < amount; i++)
            {
                var obj = Pool.Instantiate(specs.prefab);
                // Created objects stay inactive outside the pool until the pass ends.
                // DestroyObjectsInQueue then returns them together.
                obj.SetActive(false);
                objects.Enqueue(obj);

                DateTime now = DateTime.Now;
                // Yields once more than 25 ms have passed since the last yield, to keep each
                // frame's share of the work short.
                if ((now - lastYield).Milliseconds > maxDelayMs)
                {
                    lastYield = now;
                    yield return null;
                }
            }

            // Checked once per prefab. If the registrations changed, the objects made so far are
            // returned and a new pass starts, and running stays true for it.
            if (updated)
            {
                DestroyObjectsInQueue(objects);
                StartCoroutine(StackObj());
                yield break;
            }
        }

        DestroyObjectsInQueue(objects);

        // Cleared only when a pass gets through every prefab.
        running = false;
    }

    private void DestroyObjectsInQueue(Queue<GameObject> objects)
    {
        while (objects.Count > 0)
        {
            Pool.Destroy(objects.Dequeue());
        }
    }

    [Serializable]
    public struct StackSpecs
    {
        public GameObject prefab;
        public int amount;
    }
}
