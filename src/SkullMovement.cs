/*
 * Drives a mob that follows the summed paths of the components on baseMovementsObject, alternating
 * a move stage with a shooting stage under MobAdvancedMover. A forward shooting stage triggers the
 * shoot animation, sends a sound and restarts the child spawner. A backward one only triggers the
 * animation. Each spawned object's LineRandomizer gets a consecutive seed, starting from the
 * Seeder value for this object's name.
 */
using UnityEngine;

public class SkullMovement : MonoBehaviour, IMobAdvancedMovement, IPoolable
{
    private const string ACTION_A = "entity_action_b";
    static int shootHash = Animator.StringToHash("Shoot");

    [SerializeField] GameObject baseMovementsObject;
    [SerializeField] MobAdvancedMover.Stage movementStage;
    [SerializeField] MobAdvancedMover.Stage shootingStage;

    Animator animator;
    IMobMovement[] movements;
    ISpawnerLogic spawner;

    int seed;

    void Start()
    {
        animator = GetComponentInChildren<Animator>();
        spawner = GetComponentInChildren<ISpawnerLogic>();
        movements = baseMovementsObject.GetComponents<IMobMovement>();
    }

    public void PoolStart(bool firstTime)
    {
        seed = Seeder.GetInstance().GetSeed(gameObject.name);
        spawner.SetSpawnCallback(SetupBullet);
    }

    public void PoolAwake(bool firstTime) { }

    public void PoolOnDestroy(bool realDestroy)
    {
        // Clears any pending shoot trigger before the object is pooled, and skips this when the
        // animator is not initialized.
        if (animator.isInitialized) {
        animator.ResetTrigger(shootHash);
        animator.Update(Time.deltaTime); }
    }

    public MobAdvancedMover.Stage[] GetStages()
    {
        shootingStage.PlayForward = () => { animator.SetTrigger(shootHash); SpawnBullets(); };
        shootingStage.PlayBackward = () => { animator.SetTrigger(shootHash); };
        return new MobAdvancedMover.Stage[] {movementStage, shootingStage};
    }

    void SpawnBullets()
    {
        WwiseEventManager.SendSFXEvent(ACTION_A, this.gameObject, true);
        animator.SetTrigger(shootHash);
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

    void SetupBullet(GameObject ghost)
    {
        // Every spawned object must have a LineRandomizer. The seed advances by one per spawned
        // object.
        ghost.GetComponent<LineRandomizer>().SetSeed(seed);
        seed++;
    }
}
