/*
 * Plans a sequence of level areas by picking random prefabs and queuing each one with the summed
 * length of the whole chain it starts. Enqueue walks that chain through each Area's nextAreaPrefab
 * choices and adds the result to totalLength, and Dequeue subtracts it again. The static
 * SelectAreas helpers first filter prefabs with Area.IsValid, then fill the queue up to a random
 * count or a target length.
 */
using System.Collections.Generic;
using UnityEngine;

public class AreasQueue
{
    /// <summary>
    /// Holds the chain's first prefab and the summed y sizes of every area in that chain.
    /// </summary>
    public struct AreaPrototype
    {
        public GameObject prefab;
        public float length;
    }

    private Queue<AreaPrototype> queue;
    private LevelInfo info;

    public float totalLength;

    public AreasQueue(LevelInfo li)
    {
        queue = new Queue<AreaPrototype>();
        totalLength = 0;
        info = li;
    }

    public int Count
    {
        get { return queue.Count; }
    }

    public void Enqueue(GameObject prefab)
    {
        AreaPrototype fullArea = new AreaPrototype();
        fullArea.prefab = prefab;
        fullArea.length = 0;
        // Each pass adds one area's y size, then picks its successor; the chain ends at an area
        // with an empty nextAreaPrefab array.
        do
        {
            Area areaComp = prefab.GetComponent<Area>();
            fullArea.length += areaComp.GetSize().y;
            if (areaComp.nextAreaPrefab.Length > 0)
                prefab = LevelGenerator.GetRandomArea(areaComp.nextAreaPrefab, info);
            else
                prefab = null;
        }
        while (prefab);
        queue.Enqueue(fullArea);
        totalLength += fullArea.length;
    }

    /// <summary>
    /// Throws on an empty queue, as Queue.Dequeue does.
    /// </summary>
    public GameObject Dequeue()
    {
        AreaPrototype ap = queue.Dequeue();
        totalLength -= ap.length;
        return ap.prefab;
    }

    public float PeekLength()
    {
        return queue.Peek().length;
    }

    public static AreasQueue SelectAreas(GameObject[] areas, int min, int max, LevelInfo info)
    {
        AreasQueue selected = new AreasQueue(info);
        GameObject[] valid = ValidAreas(areas, info);
        if (valid.Length == 0)
            return selected;
        // The count comes from Range(min, max + 1).
        int number = Singleton<LevelInfo>.GetInstance().random.Range(min, max + 1);
        for (int i = 0; i < number; i++)
            selected.Enqueue(LevelGenerator.GetRandomArea(valid, info));
        return selected;
    }

    public static AreasQueue SelectAreas(GameObject[] areas, float length, LevelInfo info)
    {
        AreasQueue selected = new AreasQueue(info);
        GameObject[] valid = ValidAreas(areas, info);
        // With no valid prefab there is nothing to pick, so the loop below is skipped.
        if (valid.Length == 0)
            return selected;
        // Stops once totalLength reaches length, so the last chain can overshoot it. A length of
        // zero or less leaves the queue empty.
        while (selected.totalLength < length)
            selected.Enqueue(LevelGenerator.GetRandomArea(valid, info));
        return selected;
    }

    private static GameObject[] ValidAreas(GameObject[] areas, LevelInfo info)
    {
        GameObject[] valid = new GameObject[areas.Length];
        int num = 0;
        foreach (GameObject a in areas)
        {
            Area component = a.GetComponent<Area>();
            if (component.IsValid(info))
            {
                valid[num] = a;
                num++;
            }
        }
        // Trims the unused tail; valid prefabs keep their input order.
        System.Array.Resize(ref valid, num);
        return valid;
    }

    public AreaPrototype[] AllAreasPrefabs()
    {
        return queue.ToArray();
    }

    public bool ContainStickers(string[] stickersId)
    {
        foreach (AreaPrototype ap in queue)
        {
            if (ap.prefab != null)
            {
                // Only each chain's first prefab is checked, not its successors.
                NeedsStickers needStickersComp = ap.prefab.GetComponent<NeedsStickers>();
                if (needStickersComp != null && needStickersComp.ContainsStickers(stickersId))
                    return true;
            }
        }
        return false;
    }
}
