/*
 * Drives a boss that follows the summed paths of the movement components on baseMovementsObject
 * while a MobAdvancedMover plays its stages in this order: move, fade out, stay hidden, fade in,
 * move, summon minions, move. The stage actions here only trigger animations, sounds and collider
 * toggles. A forward minion stage restarts every child spawner after spawnDelay. Each spawned
 * ghost gets a consecutive seed, starting from the Seeder value for this object's name, and stays
 * in ghostList until it dies. When the boss dies, every ghost still listed is killed with the same
 * byDamage flag.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class GhoulsShadowMovement : MonoBehaviour, IMobAdvancedMovement, IPoolable
{
    private const string BOSS_MOVE_SFX_EVENT = "boss_move";
    private const string SPAWN_MINIONS_SFX_EVENT = "entity_action_a";
    private const string DISAPPEAR_SFX_EVENT = "entity_action_b";
    private const string APPEAR_SFX_EVENT = "entity_action_c";
    [SerializeField] GameObject baseMovementsObject;
    [SerializeField] MobAdvancedMover.Stage movementStage;
    [SerializeField] MobAdvancedMover.Stage disappearStage;
    [SerializeField] MobAdvancedMover.Stage invisibleStage;
    [SerializeField] MobAdvancedMover.Stage appearStage;
    [SerializeField] MobAdvancedMover.Stage minionStage;
    [SerializeField] float spawnDelay;

    static int disappearHash = Animator.StringToHash("Disappear");
    static int appearHash = Animator.StringToHash("Appear");
    static int spawnMinionsHash = Animator.StringToHash("SpawnMinions");
    static int GhoulsIdle = Animator.StringToHash("GhoulsIdle");

    Animator animator;
    IMobMovement[] movements;
    ISpawnerLogic[] spawner;

    System.Random randomGenerator;
    /// <summary>
    /// Ghosts that are still alive. SetupGhost adds them and OnDieGhost removes them.
    /// </summary>
    List<Mob> ghostList = new List<Mob>();
    /// <summary>
    /// Seed for the next spawned ghost. PoolStart takes it from the Seeder, and SetupGhost raises
    /// it by one per ghost, so ghosts get consecutive seeds from that base.
    /// </summary>
    int ghostSeed;

    static MobAdvancedMover.StageAction pa;
    static MobAdvancedMover.StageAction pb;

    void Start()
    {
        animator = GetComponentInChildren<Animator>();
        spawner = GetComponentsInChildren<ISpawnerLogic>();

        if (baseMovementsObject == null)
        {
            Debug.LogError("GhoulsShadowMovement requires a baseMovementObject");
            Destroy(this);
            return;
        }
        movements = baseMovementsObject.GetComponents<IMobMovement>();
    }

    public void PoolStart(bool firstTime)
    {
        ghostSeed = Seeder.GetInstance().GetSeed(gameObject.name);

        // Disappear may have switched the collider off during an earlier use from the pool, so
        // each reuse starts with it on.
        GetComponent<Collider>().enabled = true;
        for (int i = 0; i < spawner.Length; i++)
        {
            spawner[i].SetSpawnCallback(SetupGhost);
        }
        randomGenerator = new System.Random(ghostSeed);
        GetComponent<Mob>().onDie += OnDie;
    }

    public void PoolAwake(bool firstTime) { }

    public void PoolOnDestroy(bool realDestroy)
    {
        // Returns the animator to idle before the object goes back to the pool. The manual Update
        // applies that state at once, and it is skipped when the animator's object is inactive.
        animator.Play(GhoulsIdle);
        if (animator.gameObject.activeSelf)
        {
            animator.Update(Time.deltaTime);
        }
    }

    public MobAdvancedMover.Stage[] GetStages()
    {
        movementStage.PlayForward = () => { };
        // A zero-duration stage gets no actions, so it passes with no sound, animation or collider
        // change. Disappear and Appear also return early in that case.
        if (disappearStage.duration != 0) {
        disappearStage.PlayForward = () => { Disappear(); };
        disappearStage.PlayBackward = () => { animator.SetTrigger(disappearHash); }; }
        invisibleStage.PlayForward = () => { };
        if (appearStage.duration != 0) {
        appearStage.PlayForward = () => { Appear(); };
        appearStage.PlayBackward = () => { animator.SetTrigger(appearHash); }; }
        // Played forward, this stage spawns through a delayed coroutine. Played backward, it only
        // replays the animation, so a rewind never spawns ghosts.
        minionStage.PlayForward = () => { StartCoroutine(SpawnMobs(spawnDelay)); };
        minionStage.PlayBackward = () => { animator.SetTrigger(spawnMinionsHash); };
        // Stage is a struct, so each entry is a copy. movementStage appears three times, each with
        // the same duration and actions.
        return new MobAdvancedMover.Stage[] {movementStage, disappearStage, invisibleStage, appearStage, movementStage, minionStage, movementStage};
    }

    IEnumerator SpawnMobs(float delay)
    {
        WwiseEventManager.SendSFXEvent(SPAWN_MINIONS_SFX_EVENT, gameObject, false);
        animator.SetTrigger(spawnMinionsHash);
        // The wait lets the spawn follow the animation. Each spawner is then disabled, cleared and
        // re-enabled to start a fresh wave.
        yield return new WaitForSeconds(delay);
        for (int i = 0; i < spawner.Length; i++)
        {
            spawner[i].DisableSpawner();
            spawner[i].Clear();
            spawner[i].EnableSpawner();
        }
    }
        
    void Disappear()
    {
        if (disappearStage.duration == 0) return;
        WwiseEventManager.SendSFXEvent(DISAPPEAR_SFX_EVENT, gameObject, false);
        animator.SetTrigger(disappearHash);
        // The collider stays on during the fade-out and is switched off only after
        // disappearStage.duration seconds.
        DelayedAction da = gameObject.AddComponent<DelayedAction>();
        da.Execute(() => {GetComponent<Collider>().enabled = false;}, disappearStage.duration);
    }

    void Appear()
    {
        if (appearStage.duration == 0) return;
        WwiseEventManager.SendSFXEvent(APPEAR_SFX_EVENT, gameObject, false);
        // Unlike Disappear, the collider comes back at the very start of the fade-in.
        GetComponent<Collider>().enabled = true;
        animator.SetTrigger(appearHash);

    }

    public Vector3 Path(float time)
    {
        Vector3 movement = Vector3.zero;
        foreach (IMobMovement movement2 in movements)
        {
            movement += movement2.Path(time);
        }
        return movement;
    }

    public bool IsKilledHere(Vector3 position)
    {
        return position.z < 0f;
    }


    int GetRandomRange(int min, int max)
    {
        return randomGenerator.Next(min, max);
    }

    void OnDie(Mob mob, bool byDamage)
    {
        // Iterates over a copy, because killing a ghost can raise its onDie, whose OnDieGhost
        // handler removes it from ghostList.
        Mob[] array = ghostList.ToArray();
        foreach (Mob mob2 in array)
        {
            mob2.Kill(byDamage);
        }
    }

    void SetupGhost(GameObject ghost)
    {
        // Each randomizer that is present takes the current seed. A ghost with neither is still
        // tracked and still advances the seed.
        if (ghost.GetComponent<LineRandomizer>() != null)
            ghost.GetComponent<LineRandomizer>().SetSeed(ghostSeed);
        if (ghost.GetComponent<FourierRandomizer>() != null)
            ghost.GetComponent<FourierRandomizer>().SetSeed(ghostSeed);
        Mob mob = ghost.GetComponent<Mob>();
        mob.onDie += OnDieGhost;
        ghostList.Add(mob);
        ghostSeed++;
    }

    void OnDieGhost(Mob mob, bool byDamage)
    {
        // Unsubscribes before removal, so this handler runs at most once per registration.
        mob.onDie -= OnDieGhost;
        ghostList.Remove(mob);
    }
}
