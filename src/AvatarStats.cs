/*
 * Tracks upgrade levels for each FloydKind and turns them into combat values, prices and ranks.
 * Levels sit in a Memento that is loaded from persistent storage on first access, or built with
 * zeros and registered there. Each serialized data array is indexed by the FloydKind value, and
 * its assets turn a level into damage, range, fire rate, XP or a store SKU. The Runs level is read
 * from its data asset rather than the memento. Rank sums the five other stat levels plus the Runs
 * level scaled by runLvlMultiplier.
 */
using TaldeDex;
using System;
using System.Collections.Generic;
using UnityEngine;
using static AvatarSpawner;

public class AvatarStats : Singleton<AvatarStats>
{
    public static string SAVE_KEY = "AVATARSTATS";

    /// <summary>
    /// Weight of one Runs level in GetCurrentRank and GetMaxRank, against a weight of one for every
    /// other stat.
    /// </summary>
    [GameDesignParam("AVATAR STATS", Help = "Runs lvl stat multiplieyer to floyd raiting")]
    private static int runLvlMultiplier = 10;

    /// <summary>
    /// Runs once before the type is first used, so the static GameDesignParam field is processed
    /// before any rank is computed.
    /// </summary>
    static AvatarStats()
    {
        RemoteGameDesign.ProcessStaticParams(typeof(AvatarStats));
    }

    public enum Stat
    {
        Damage, PushBack, FireRate, MidShoot, SuperShoot,
        Runs
    }


    /// <summary>
    /// Saved data whose stored version differs from this is ignored and replaced with a fresh
    /// zeroed memento.
    /// </summary>
    const int SAVE_VERSION = 1;
    #region memento
    [Serializable]
    public class Memento
    {
        /// <summary>
        /// Maps each FloydKind to its stat levels; GetStatLevel and SetStatLevel add a missing stat
        /// key at 0, but a missing FloydKind key throws on lookup.
        /// </summary>
        public SerializableDictionary<FloydKind, SerializableDictionary<Stat, int> > avatarStats = new
            SerializableDictionary<FloydKind, SerializableDictionary<Stat, int> >();

    }

    Memento _memento;
    /// <summary>
    /// Lazy accessor: the first read triggers the storage load, so no method needs an explicit init
    /// call first.
    /// </summary>
    Memento memento
    {
        get
        {
            if(_memento == null)
            {
                InitializeMementoFromStorage();
            }

            return _memento;
        }
    }

    void InitializeMementoFromStorage()
    {
        var persistentStorage = TaldeDex.Services.GetInstance().GetPersistentStorage();
        // Loads only when the key exists and its version matches SAVE_VERSION; otherwise the else
        // branch rebuilds and re-registers the memento.
        if (persistentStorage.HasKey(SAVE_KEY) &&
            persistentStorage.GetKeyVersion(SAVE_KEY) == SAVE_VERSION)
        {
            _memento = persistentStorage.Load<Memento>(SAVE_KEY);
        }
        else
        {
            _memento = new Memento();
            // Seeds FloydKind values 0 through 9, each with all six stats at level 0.
            int floydCount = 10;
            
            for(int i = 0; i < floydCount; i++)
            {
                FloydKind floyd = (FloydKind)i;
                SerializableDictionary<Stat, int> currentData;
                currentData = new SerializableDictionary<Stat, int>();
                currentData.Add(Stat.Damage, 0);
                currentData.Add(Stat.PushBack, 0);
                currentData.Add(Stat.FireRate, 0);
                currentData.Add(Stat.MidShoot, 0);
                currentData.Add(Stat.SuperShoot, 0);
                currentData.Add(Stat.Runs, 0);
                _memento.avatarStats.Add(floyd, currentData);
            }
            
            persistentStorage.Register<Memento>(SAVE_KEY, _memento, SAVE_VERSION);
        }
    }
    #endregion

    [SerializeField] DamageStatData[] damageDatas = null;
    [SerializeField] AvatarStatData[] pushBackDatas = null;
    [SerializeField] AvatarStatData[] fireRateDatas = null;
    [SerializeField] DamageStatData[] midShootDatas = null;
    [SerializeField] DamageStatData[] superShootDatas = null;
    [SerializeField] AvatarStatData[] runsDatas = null;

    /// <summary>
    /// Passes every non-null asset in the six arrays to RemoteGameDesign so its per-instance
    /// parameters are applied before any stat is computed.
    /// </summary>
    protected override void Awake()
    {
        base.Awake();

        for(int i = 0; i < damageDatas.Length; i++)
        {
            if(damageDatas[i] != null)
            {
                RemoteGameDesign.ProcessInstanceParams(damageDatas[i]);
            }
        }

        for (int i = 0; i < pushBackDatas.Length; i++)
        {
            if (pushBackDatas[i] != null)
            {
                RemoteGameDesign.ProcessInstanceParams(pushBackDatas[i]);
            }
        }

        for (int i = 0; i < fireRateDatas.Length; i++)
        {
            if (fireRateDatas[i] != null)
            {
                RemoteGameDesign.ProcessInstanceParams(fireRateDatas[i]);
            }
        }

        for(int i = 0; i < midShootDatas.Length; i++)
        {
            if(midShootDatas[i] != null)
            {
                RemoteGameDesign.ProcessInstanceParams(midShootDatas[i]);
            }
        }

        for (int i = 0; i < superShootDatas.Length; i++)
        {
            if (superShootDatas[i] != null)
            {
                RemoteGameDesign.ProcessInstanceParams(superShootDatas[i]);
            }
        }

        for (int i = 0; i < runsDatas.Length; i++)
        {
            if (runsDatas[i] != null)
            {
                RemoteGameDesign.ProcessInstanceParams(runsDatas[i]);
            }
        }
    }

    /// <summary>
    /// Every getter below indexes its array by (int)floyd, so each array must be ordered by
    /// FloydKind value and hold at least as many entries as the highest value used.
    /// </summary>
    public float GetDamage(FloydKind floyd)
    {
        return damageDatas[(int)floyd].CalculateValue(GetStatLevel(Stat.Damage, floyd));
    }

    /// <summary>
    /// Explosion range and damage grow with the Damage level, through the DamageStatData
    /// interpolation.
    /// </summary>
    public float GetBasicExplotionRange(FloydKind floyd)
    {
        return damageDatas[(int)floyd].CalculateExplotionRange(GetStatLevel(Stat.Damage, floyd));
    }

    public float GetBasicExplotionDamage(FloydKind floyd)
    {
        return damageDatas[(int)floyd].CalculateExplotionDamage(GetStatLevel(Stat.Damage, floyd));
    }

    public float GetPushback(FloydKind floyd)
    {
        return pushBackDatas[(int)floyd].CalculateValue(GetStatLevel(Stat.PushBack, floyd));
    }

    public float GetFirerate(FloydKind floyd)
    {
        return fireRateDatas[(int)floyd].CalculateValue(GetStatLevel(Stat.FireRate, floyd));
    }

    public float GetMidShootDamage(FloydKind floyd)
    {
        return midShootDatas[(int)floyd].CalculateValue(GetStatLevel(Stat.MidShoot, floyd));
    }

    public float GetMidShootExplotionRange(FloydKind floyd)
    {
        return midShootDatas[(int)floyd].CalculateExplotionRange(GetStatLevel(Stat.MidShoot, floyd));
    }

    public float GetMidShootExplotionDamage(FloydKind floyd)
    {
        return midShootDatas[(int)floyd].CalculateExplotionDamage(GetStatLevel(Stat.MidShoot, floyd));
    }

    public float GetSuperShootDamage(FloydKind floyd)
    {
        return superShootDatas[(int)floyd].CalculateValue(GetStatLevel(Stat.SuperShoot, floyd));
    }

    public float GetSuperShootExplotionRange(FloydKind floyd)
    {
        return superShootDatas[(int)floyd].CalculateExplotionRange(GetStatLevel(Stat.SuperShoot, floyd));
    }

    public float GetSuperShootExplotionDamage(FloydKind floyd)
    {
        return superShootDatas[(int)floyd].CalculateExplotionDamage(GetStatLevel(Stat.SuperShoot, floyd));
    }

    /// <summary>
    /// The cast truncates the computed value before it returns as float, so 3.7 becomes 3.0.
    /// </summary>
    public float GetRuns(FloydKind floyd)
    {
        return (int)runsDatas[(int)floyd].CalculateValue(GetStatLevel(Stat.Runs, floyd));
    }

    public int GetStatLevel(Stat stat, FloydKind floyd)
    {

        // Runs is the only stat whose level comes from its AvatarRunsStatData asset; any value
        // written for Runs by SetStatLevel is not read back here.
        if (stat == Stat.Runs)
        {
            AvatarRunsStatData data = GetAvatarStatData(stat, floyd) as AvatarRunsStatData;
            return data.GetCurrentLevel();
        }

        Dictionary<Stat, int> dictionary = memento.avatarStats[floyd];
        if (!dictionary.ContainsKey(stat))
            dictionary.Add(stat, 0);

        return dictionary[stat];
    }

    /// <summary>
    /// Stores the level as given, with no check against GetMaxLevel and no lower bound.
    /// </summary>
    public void SetStatLevel(Stat stat, FloydKind floyd, int statLvl)
    {
        Dictionary<Stat, int> dictionary = memento.avatarStats[floyd];
        if (!dictionary.ContainsKey(stat))
            dictionary.Add(stat, 0);
        dictionary[stat] = statLvl;
    }

    /// <summary>
    /// Computes the value at an arbitrary level, unlike the Get* methods above, which use the
    /// current level.
    /// </summary>
    public float GetStatValue(Stat stat, FloydKind floyd, int statLvl)
    {
        AvatarStatData data = GetAvatarStatData(stat, floyd);
        float result = data.CalculateValue(statLvl);
        return result;
    }

    public int GetMaxLevel(Stat stat, FloydKind floyd)
    {
        AvatarStatData data = GetAvatarStatData(stat, floyd);
        return data.GetMaxLvl();
    }

    public int GetXp(Stat stat, FloydKind floyd, int statLvl)
    {
        AvatarStatData data = GetAvatarStatData(stat, floyd);
        int result = data.CalculateXp(statLvl);

        return result;
    }

    /// <summary>
    /// Picks the array for the stat and returns the element for the kind; all six enum values have
    /// a case.
    /// </summary>
    public AvatarStatData GetAvatarStatData(Stat stat, FloydKind floyd)
    {
        AvatarStatData[] datas = null;
        switch(stat)
        {
            case Stat.Damage:
                datas = damageDatas;
            break;

            case Stat.FireRate:
                datas = fireRateDatas;
            break;

            case Stat.MidShoot:
                datas = midShootDatas;
            break;
            
            case Stat.SuperShoot:
                datas = superShootDatas;
            break;

            case Stat.PushBack:
                datas = pushBackDatas;
                break;
            case Stat.Runs:
                datas = runsDatas;
                break;
        }

        AvatarStatData result = datas[(int)floyd];
        return result;
    } 

    /// <summary>
    /// Both strings come from the store's listing for the data asset's SKU, for display; GetPrice
    /// returns the numeric price of the same listing.
    /// </summary>
    public void GetPriceAndCurrency(Stat stat, FloydKind floyd, out string currency, out string displayPrice)
    {
        AvatarStatData data = GetAvatarStatData(stat, floyd);
        var store = TaldeDex.Services.GetInstance().GetStore();
        TaldeDex.ProductListing listing = store.GetProductListing(data.GetSku());
        currency = listing.currency;
        displayPrice = listing.displayPrice;
    }

    public double GetPrice(Stat stat, FloydKind floyd)
    {
        AvatarStatData data = GetAvatarStatData(stat, floyd);
        var store = TaldeDex.Services.GetInstance().GetStore();
        TaldeDex.ProductListing listing = store.GetProductListing(data.GetSku());
        return listing.price;
    }

    /// <summary>
    /// Calls go through the singleton instance, not this. Example: Damage 2, FireRate 3, MidShoot
    /// 1, PushBack 0, SuperShoot 4 and Runs 2 with a multiplier of 10 give 10 + 20 = 30.
    /// </summary>
    public int GetCurrentRank(FloydKind floyd)
    {
        int result = 0;
        result += Singleton<AvatarStats>.GetInstance().GetStatLevel(AvatarStats.Stat.Damage, floyd);
        result += Singleton<AvatarStats>.GetInstance().GetStatLevel(AvatarStats.Stat.FireRate, floyd);
        result += Singleton<AvatarStats>.GetInstance().GetStatLevel(AvatarStats.Stat.MidShoot, floyd);
        result += Singleton<AvatarStats>.GetInstance().GetStatLevel(AvatarStats.Stat.PushBack, floyd);
        result += Singleton<AvatarStats>.GetInstance().GetStatLevel(AvatarStats.Stat.SuperShoot, floyd);
        result += Singleton<AvatarStats>.GetInstance().GetStatLevel(AvatarStats.Stat.Runs, floyd) * runLvlMultiplier;
        return result;
    }

    /// <summary>
    /// Built the same way as GetCurrentRank but from max levels, so the two values share one scale
    /// for progress display.
    /// </summary>
    public int GetMaxRank(FloydKind floyd)
    {
        int result = 0;
        result += Singleton<AvatarStats>.GetInstance().GetMaxLevel(AvatarStats.Stat.Damage, floyd);
        result += Singleton<AvatarStats>.GetInstance().GetMaxLevel(AvatarStats.Stat.FireRate, floyd);
        result += Singleton<AvatarStats>.GetInstance().GetMaxLevel(AvatarStats.Stat.MidShoot, floyd);
        result += Singleton<AvatarStats>.GetInstance().GetMaxLevel(AvatarStats.Stat.PushBack, floyd);
        result += Singleton<AvatarStats>.GetInstance().GetMaxLevel(AvatarStats.Stat.SuperShoot, floyd);
        result += Singleton<AvatarStats>.GetInstance().GetMaxLevel(AvatarStats.Stat.Runs, floyd) * runLvlMultiplier;
        return result;
    }
}
