/*
 * Hands out a random seed per string id that stays the same until NewLevel clears them. For ids
 * listed in specialSeeds, the raw seed is mapped to one entry of a fixed table.
 */
using System.Collections.Generic;
using UnityEngine;
using TaldeDex;
using System;

public class Seeder : Singleton<Seeder>
{
    [SerializeField]
    private SpecialSeed[] specialSeeds;

    Dictionary<string, int> seeds = new Dictionary<string, int>();
    Dictionary<string, int[]> specialSeedsDicc = new Dictionary<string, int[]>();

    protected override void Awake()
    {
        base.Awake();

        for (int i = 0; i < specialSeeds.Length; i++)
        {
            specialSeedsDicc.Add(specialSeeds[i].id, specialSeeds[i].seeds);
            // A duplicate id in specialSeeds makes Add throw here.
            seeds.Add(specialSeeds[i].id, UnityEngine.Random.Range(0, int.MaxValue));
        }
    }

    public void NewLevel()
    {
        Log.d("Resetting random seeds.");
        // Special ids are cleared too. Their next GetSeed draws a fresh raw seed, and every
        // call maps it through their table.
        seeds.Clear();
    }

    public int GetSeed(string id)
    {
        int seed;
        if(seeds.TryGetValue(id, out seed))
        {
            int[] lollipopSeeds;
            if(specialSeedsDicc.TryGetValue(id, out lollipopSeeds))
            {
                // Example: raw seed 17 with a table of 5 entries picks index 2. Raw seeds are
                // never negative, so the index stays in range, but an empty table divides by zero.
                return lollipopSeeds[seed % lollipopSeeds.Length];
            }
            return seed;
        }
        else
        {
            // An unknown id gets a new seed stored for it. The recursive call then returns it
            // through the lookup above and maps it if the id is special.
            seed = UnityEngine.Random.Range(0, int.MaxValue);
            seeds[id] = seed;
            return GetSeed(id);
        }
    }

    [Serializable]
    public struct SpecialSeed
    {
        public string id;
        public int[] seeds;
    }
}
