/*
 * Base component of an enemy. It tracks whether the mob is dead or back in the pool, reports
 * spawns and kills to EventDispatcher, spawns death effects and records kills for stickers. Kill
 * deactivates the object and raises onDie, while Erase returns it to the pool when a rewind ends
 * or a replay starts. The pool hooks reset the flags and the onDie handler so a reused instance
 * behaves like a new one.
 */
using UnityEngine;
using TaldeDex;
using System;

public class Mob : MonoBehaviour, IWakeable, IKillable, IPoolable
{
    private const string TYPE_GROUP = "entity_type";

    [SerializeField]
    bool disposable = true;

    [SerializeField]
    private GameObject dieFxPrefab;
    [SerializeField]
    private GameObject dieNoDamageFxPrefab;

    [SerializeField]
    private bool keepOnReplay = false;

    [SerializeField]
    private bool countAsEnemy = true;

    [SerializeField]
    private string informAchievement = "";

    /// <summary>
    /// Replaced with a no-op in Awake and PoolOnDestroy, so Kill can invoke it without a null
    /// check.
    /// </summary>
    public Action<Mob, bool> onDie;

    /// <summary>
    /// Set once the pool has taken the object back, so Erase does not return it twice.
    /// </summary>
    bool destroyed = false;

    bool dead = false;
    /// <summary>
    /// Marks an instance brought out through PoolAwake, which already reported its spawn.
    /// </summary>
    bool pooled = false;

    public string soundSwitchState = "";

    public float StartTime { get; private set; }

    public string InformAchievement
    {
        get
        {
            return informAchievement;
        }
    }

    void Awake()
    {
        pooled = false;

        if (!string.IsNullOrEmpty(soundSwitchState))
            AkSoundEngine.SetSwitch(TYPE_GROUP, soundSwitchState, gameObject);

        onDie = (a, b) => { };
    }

    void Start()
    {
        // Skipped for pooled instances so one spawn is not reported twice.
        if (!pooled && countAsEnemy)
            EventDispatcher.EnemySpawned(gameObject);

        EventDispatcher.onEndRewind += Erase;

        // Mobs with keepOnReplay survive a replay start, but every mob is erased when a rewind
        // ends.
        if(!keepOnReplay)
            EventDispatcher.onStartReplay += Erase;
    }

    void OnDestroy()
    {
        EventDispatcher.onEndRewind -= Erase;

        if (!keepOnReplay)
            EventDispatcher.onStartReplay -= Erase;
    }

    public void PoolAwake(bool firstTime)
    {
        gameObject.SetActive(true);
        pooled = true;
        destroyed = false;
        dead = false;
        StartTime = Time.time;
        if(countAsEnemy)
            EventDispatcher.EnemySpawned(gameObject);
    }

    public void PoolOnDestroy(bool realDestroy)
    {
        onDie = (a, b) => { };
        // -1 marks an instance that is not in use.
        StartTime = -1;
        destroyed = true;
    }

    public void PoolStart(bool firstTime) { }

    public void Kill(bool killedByDamage)
    {
        // Repeated kills are ignored, so effects and events fire once per life.
        if (dead)
        {
            return;
        }

        dead = true;

        if (killedByDamage)
        {
            // Only a damage kill spawns this effect and counts as an enemy killed.
            if (dieFxPrefab)
            {
                GameObject resFX = Pool.Instantiate(dieFxPrefab, transform.position, transform.rotation);
                resFX.transform.SetParent(transform.parent);
            }

            if (countAsEnemy)
                EventDispatcher.EnemyKilled(gameObject);
        }

        // This effect spawns on every kill, whether by damage or not.
        if (dieNoDamageFxPrefab)
        {
            GameObject resFX = Pool.Instantiate(dieNoDamageFxPrefab, transform.position, transform.rotation);
            resFX.transform.SetParent(transform.parent);
        }

        // Deactivated before onDie runs, so handlers see the mob already inactive.
        gameObject.SetActive(false);

        onDie(this, killedByDamage);
        EventDispatcher.WakeableSleeps(this);

        EntityInfo info = GetComponent<EntityInfo>();
        if (info != null)
        {
            string mobName = info.GetID();

            Avatar avatar = Avatar.GetInputControlledAvatar();

            if (avatar != null)
            {
                string floydType = avatar.FloydType;
                if (floydType != null)
                {
                    // The key is the lowercased avatar type and mob ID joined by an underscore;
                    // for example, type "Red" and ID "Bean" give "red_bean". Each key is stored
                    // once.
                    string killedByKey = floydType + "_" + mobName;
                    killedByKey = killedByKey.ToLower();
                   
                    if (!Singleton<StickerManager>.GetInstance().memento.mobKills.Contains(killedByKey))
                    {
                        Singleton<StickerManager>.GetInstance().memento.mobKills.Add(killedByKey);
                    }
                }
            }
        }
    }

    private void Erase()
    {
        if (destroyed)
            return;

        Pool.Destroy(gameObject);
    }

    public bool IsDisposable()
    {
        return disposable;
    }

    public void WakeUp()
    {
        gameObject.SetActive(true);
    }

    public void CheckInformKilledForAchievement()
    {
        // An empty informAchievement means no achievement is reported.
        if (informAchievement != "")
            EventDispatcher.KilledForAchievement(informAchievement);
    }

    public bool CountAsEnemy()
    {
        return countAsEnemy;
    }

    public bool IsDead()
    {
        return dead;
    }
}
