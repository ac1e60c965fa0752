/*
 * Drives a boss that follows the summed paths of the components on baseMovementsObject while a
 * MobAdvancedMover plays move, spawn minions, move. A forward minion stage plays the spawn
 * animation and restarts the child spawner at once. A backward one only plays the animation. Each
 * spawned object gets a consecutive seed from a base the Seeder gives for this object's name.
 */
using UnityEngine;

public class OctupusBossMovement : MonoBehaviour, IMobAdvancedMovement, IPoolable
{
    private const string BOSS_MOVE_SFX = "boss_move";

    static int spawnMinionsHash = Animator.StringToHash("SpawnMinions");
    static int idleHash = Animator.StringToHash("Idle");
    
    [SerializeField] GameObject baseMovementsObject;
    [SerializeField] MobAdvancedMover.Stage movementStage;
    [SerializeField] MobAdvancedMover.Stage minionStage;

    Animator animator;
    IMobMovement[] movements;
    ISpawnerLogic spawner;
   
    System.Random randomGenerator;
    int sonSeed;

    void Start()
    {
        animator = GetComponentInChildren<Animator>();
        spawner = GetComponentInChildren<ISpawnerLogic>();

        if (baseMovementsObject == null)
        {
            TaldeDex.Log.e("OctupusBossMovement requires a baseMovementObject");
            Destroy(this);
            return;
        }
        movements = baseMovementsObject.GetComponents<IMobMovement>();
    }

    public void PoolStart(bool firstTime)
    {
        sonSeed = Seeder.GetInstance().GetSeed(gameObject.name);
        // Registered on every reuse from the pool, along with a fresh seed base.
        spawner.SetSpawnCallback(SetupSon);
        randomGenerator = new System.Random(sonSeed);
    }

    public void PoolAwake(bool firstTime) { }

    public void PoolOnDestroy(bool realDestroy)
    {
        // Puts the animator back to idle and applies it immediately, so the pooled object is
        // reset.
        animator.Play(idleHash);
        animator.Update(Time.deltaTime);
    }

    public MobAdvancedMover.Stage[] GetStages()
    {
        movementStage.PlayForward = () => { animator.Play(idleHash); };
        minionStage.PlayForward = () => {SpawnMobs(); };
        minionStage.PlayBackward = () => {animator.Play(spawnMinionsHash); };
        return new MobAdvancedMover.Stage[] {movementStage, minionStage, movementStage};
    }

    void SpawnMobs()
    {
        animator.Play(spawnMinionsHash);
        spawner.DisableSpawner();
        spawner.Clear();
        spawner.EnableSpawner();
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

    void SetupSon(GameObject son)
    {
        // Every spawned object must carry a LineRandomizer, and each one takes the next seed in
        // turn.
        son.GetComponent<LineRandomizer>().SetSeed(sonSeed);
        sonSeed++;
    }
}
