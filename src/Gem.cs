/*
 * A dropped gem pickup that waits timeToDrop seconds, then spawns its drop prefab carrying the gem
 * count and location and returns itself to the pool. CanDrop decides whether a gem may be dropped
 * at all by checking the count, the gem bag, the store and, optionally, the level cap. Design
 * parameters are applied remotely: static ones once in the static constructor, and instance ones
 * at each CanDrop.
 */
using UnityEngine;
using TaldeDex;

public class Gem : MonoBehaviour, IPoolable, ICanDrop
{
    [SerializeField] GameObject dropPrefab;
    [SerializeField] float timeToDrop;
    [SerializeField] Transform artTransform;


    [GameDesignParam("LEVEL", Help = "Amount of gems.")]
    [SerializeField] int count = 1;
    [GameDesignParam("LEVEL", Help = "Cap of max gems that can be obtained.")]
    static int dropGemHaveCap = 1000000;

    [GameDesignParam("LEVEL", Help = "Check or not the cap from the gems in level.")]
    [SerializeField] bool checkLevelCap = true;

    [SerializeField] string location;


    float time;


    static Gem()
    {
        RemoteGameDesign.ProcessStaticParams(typeof(Gem));
    }


    public void PoolStart(bool firstTime)
    {
        time = 0f;
    }

    public void PoolAwake(bool firstTime)
    {

    }

    public void PoolOnDestroy(bool realDestroy)
    {
    }


    void Update()
    {
        // Uses unscaled time, so the countdown runs even while the time scale is slowed or zero.
        time += Time.unscaledDeltaTime;
        if (time >= timeToDrop)
        {
            var instance = Pool.Instantiate(dropPrefab, artTransform.position, dropPrefab.transform.localRotation);

            var finisher = instance.GetComponent<AddCurrencyFinisher>();

            // Prefabs without an AddCurrencyFinisher are still spawned but get no count or
            // location.
            if (finisher != null)
            {
                finisher.count = count;
                finisher.location = location;
            }

            Pool.Destroy(gameObject);
        }
    }

    public bool CanDrop()
    {
        RemoteGameDesign.ProcessInstanceParams(this);
        // The && chain short-circuits in order, so the level cap is reached only after the other
        // checks pass, and never when checkLevelCap is false. A count of 0 stops at the first
        // check.
        bool canDrop = CheckCount() && CheckGemsBag() && CheckStore() && (!checkLevelCap || CheckLvlCap());
        return canDrop;
    }

    bool CheckCount()
    {
        if (count <= 0)
        {
            return false;
        }

        return true;
    }


    bool CheckStore()
    {
        var store = TaldeDex.Services.GetInstance().GetStore();

        bool canBeGifted = store.CanGiftVC("gems", count);

        if (!canBeGifted)
        {
            TaldeDex.Log.w("Can't drop {0} gems!", count);
        }

        return canBeGifted;
    }
    
    bool CheckGemsBag()
    {
        var gemBag = GemBag.CurrentGemBag;

        // A missing gem bag does not block the drop; a bag holding dropGemHaveCap or more gems
        // does.
        if (gemBag != null && gemBag.GetGemsFromStore() >= dropGemHaveCap)
        {
            TaldeDex.Log.d("gemBag: {0}   count: {1}", gemBag.GetGemsFromStore(), count);
            return false;
        }

        return true;
    }

    bool CheckLvlCap()
    {
        LevelCap sL = Singleton<LevelInfo>.GetInstance().GetLevel().GetComponent<LevelCap>();
        return sL.ConsumeGem();
    }
}
