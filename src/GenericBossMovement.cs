/*
 * Drives a boss that moves by summing the paths of every movement component on baseMovementsObject
 * and that spawns minions through a child spawner. Start gathers these components. PoolStart then
 * gets a seed from Seeder keyed by the object's name, hooks the spawner callback and subscribes to
 * the boss's death. Each spawned minion gets the next seed and is tracked in mobList until it
 * dies, so the boss's death can kill every minion still alive.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class GenericBossMovement : MonoBehaviour, IMobAdvancedMovement, IPoolable
{
    private const string BOSS_MOVE_SFX_EVENT = "boss_move";
    private const string SPAWN_MINIONS_SFX_EVENT = "entity_action_a";
    private const string DISAPPEAR_SFX_EVENT = "entity_action_b";
    private const string APPEAR_SFX_EVENT = "entity_action_c";

    [SerializeField]
    GameObject baseMovementsObject;

    [SerializeField]
    MobAdvancedMover.Stage movementStage;
    [SerializeField]
    MobAdvancedMover.Stage minionStage;

    Animator animator;

    /// <summary>
    /// Filled in Start; Path adds each one's offset for the same time.
    /// </summary>
    IMobMovement[] movements;

    [SerializeField]
    float spawnDelay;

    ISpawnerLogic spawner;

    /// <summary>
    /// Seeded from bossSeed in PoolStart.
    /// </summary>
    System.Random randomGenerator;
    /// <summary>
    /// Advanced by one for each spawned minion in SetupMob.
    /// </summary>
    int bossSeed;

    static int spawnMinionsHash = Animator.StringToHash("SpawnMinions");
    static int GhoulsIdle = Animator.StringToHash("GhoulsIdle");

    private List<Mob> mobList = new List<Mob>();

    void Start()
    {
        animator = GetComponentInChildren<Animator>();
        spawner = GetComponentInChildren<ISpawnerLogic>();

        // Without the movement source Path has nothing to sum, so the component removes itself.
        if (baseMovementsObject == null)
        {
            Debug.LogError("RobotBossMovement requires a baseMovementObject");
            Destroy(this);
            return;
        }
        movements = baseMovementsObject.GetComponents<IMobMovement>();
    }

    public void PoolStart(bool firstTime)
    {
        bossSeed = Singleton<Seeder>.GetInstance().GetSeed(gameObject.name);
        GetComponent<Collider>().enabled = true;
        spawner.SetSpawnCallback(SetupMob);
        randomGenerator = new System.Random(bossSeed);
        GetComponent<Mob>().onDie += OnDie;
    }

    public void PoolAwake(bool firstTime) { }

    public void PoolOnDestroy(bool realDestroy)
    {
        // Forcing an animator update applies the idle state at once rather than on a later frame.
        animator.Play(GhoulsIdle);
        animator.Update(Time.deltaTime);
    }
    
    /// <summary>
    /// Returns four stages: movement twice, minion spawning, then movement again. Playing the
    /// minion stage forward starts the delayed spawn, while playing it backward only fires the
    /// spawn animation trigger.
    /// </summary>
    public MobAdvancedMover.Stage[] GetStages()
    {
        movementStage.PlayForward = () => { };
        minionStage.PlayForward = () =>
        {
            StartCoroutine(SpawnMobs(spawnDelay));
        };
        minionStage.PlayBackward = () =>
        {
            animator.SetTrigger(spawnMinionsHash);
        };

        return new MobAdvancedMover.Stage[] {
            movementStage,
            movementStage,
            minionStage,
            movementStage
        };
    }

    IEnumerator SpawnMobs(float delay)
    {
        WwiseEventManager.SendSFXEvent(SPAWN_MINIONS_SFX_EVENT, gameObject, false);
        animator.SetTrigger(spawnMinionsHash);
        // The spawner is cleared and re-enabled only after the delay, so minions appear after the
        // animation trigger.
        yield return new WaitForSeconds(delay);
        spawner.DisableSpawner();
        spawner.Clear();
        spawner.EnableSpawner();
    }

    public Vector3 Path(float time)
    {
        Vector3 offset = Vector3.zero;

        foreach (IMobMovement movement in movements)
        {
            offset += movement.Path(time);
        }

        return offset;
    }
    
    public bool IsKilledHere(Vector3 position)
    {
        return position.z < 0;
    }

    private int GetRandomRange(int min, int max)
    {
        return randomGenerator.Next(min, max);
    }

    void OnDie(Mob mob, bool byDamage)
    {
        // Iterates over a copy because each Kill raises the minion's onDie, whose OnDieMob handler
        // removes it from mobList during the loop.
        Mob[] mobs = mobList.ToArray();
        foreach (Mob m in mobs)
        {
            m.Kill(byDamage);
        }
    }

    void SetupMob(GameObject mob)
    {
        // Spawned minions must carry LineRandomizer, FourierRandomizer and Mob components. Each
        // gets the current bossSeed, so the minions of one boss get consecutive seeds.
        mob.GetComponent<LineRandomizer>().SetSeed(bossSeed);
        mob.GetComponent<FourierRandomizer>().SetSeed(bossSeed);

        Mob m = mob.GetComponent<Mob>();
        m.onDie += OnDieMob;
        mobList.Add(m);

        bossSeed++;
    }

    void OnDieMob(Mob mob, bool byDamage)
    {
        // Removing the handler and the list entry keeps mobList limited to minions still alive.
        mob.onDie -= OnDieMob;
        mobList.Remove(mob);
    }
}
