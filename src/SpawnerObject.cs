/*
 * Defines the contracts for spawner logic and spawner animation, plus SpawnerObject, which
 * switches a spawner's logic by avatar distance along z. Logic turns on when any known avatar gets
 * within startSpawningDistance tiles of it. It turns off once the input-controlled avatar is
 * stopSpawningDistance tiles past it. Pool callbacks subscribe and unsubscribe the game events.
 * Rewind stops the logic, Clear resets everything for a new run, and Kill hides the object and
 * reports it.
 */
using System.Collections.Generic;
using UnityEngine;
using TaldeDex;

public interface ISpawnerLogic
{
    void EnableSpawner();

    void DisableSpawner();

    void Clear();

    void SetSpawnCallback(Spawner.SpawnCallback callback);
}

public interface ISpawnerAnimator
{
    void Clear();

    void Deactivate();

    void Activate();
}

public class SpawnerObject : MonoBehaviour, IKillable, IPoolable
{
    private const string TYPE_GROUP = "entity_type";

    private ISpawnerAnimator animator = null;

    [SerializeField]
    private GameObject spawner = null;

    [SerializeField]
    private bool shootableTarget = false;

    [SerializeField]
    private bool countAsEnemy = false;
    [GameDesignParam("MOBS", Help = "Min distance to spawn the mob.")]
    [SerializeField]
    private float startSpawningDistance = 0;

    [GameDesignParam("MOBS", Help = "Min distance to stop the spawn of the mob.")]
    [SerializeField]
    private float stopSpawningDistance = 0;
    private ISpawnerLogic spawnerLogic = null;

    /// <summary>
    /// Starts as a snapshot of every Avatar present at PoolAwake. OnNewAvatar adds later ones, and
    /// PoolOnDestroy sets it to null.
    /// </summary>
    private HashSet<Avatar> avatars;

    private const float tileSize = 4;
    private bool activated = false;
    private bool deactivated = false;
    [SerializeField]
    private string soundSwitchState = string.Empty;

    private void Awake()
    {
        if (!string.IsNullOrEmpty(soundSwitchState))
        {
            AkSoundEngine.SetSwitch(TYPE_GROUP, soundSwitchState, gameObject);
        }

        animator = GetComponent<ISpawnerAnimator>();

        // With no spawner assigned, the ISpawnerLogic is taken from this same object.
        if (spawner == null)
        {
            spawner = gameObject;
        }

        spawnerLogic = spawner.GetComponent<ISpawnerLogic>();
    }

    public void PoolAwake(bool firstTime)
    {
        // A reused instance is reset through Clear before the event subscriptions are added again.
        // Each subscription is paired with a removal in PoolOnDestroy.
        if (!firstTime)
        {
            Clear();
        }

        avatars = new HashSet<Avatar>(FindObjectsOfType<Avatar>());
        EventDispatcher.onStartRewind += Rewind;
        EventDispatcher.onStartReplay += Clear;
        EventDispatcher.onGameOver += Rewind;
        EventDispatcher.onRestart += Rewind;
        EventDispatcher.onNewControlledAvatar += OnNewAvatar;
        EventDispatcher.onEndBallKilled += OnFinishLvl;

        if (countAsEnemy)
        {
            EventDispatcher.EnemySpawned(gameObject);
        }
    }

    public void PoolStart(bool firstTime)
    {
        //Ahora mismo esto es necesario para que el poolable llame al OnDisable. Así podemos desactivar la animacion del foco.
        //Si no, no se desactivaba en RuntimeObjects.
        spawnerLogic.DisableSpawner();
        gameObject.SetActive(true);
    }

    public void PoolOnDestroy(bool realDestroy)
    {
        avatars = null;
        EventDispatcher.onStartRewind -= Rewind;
        EventDispatcher.onStartReplay -= Clear;
        EventDispatcher.onGameOver -= Rewind;
        EventDispatcher.onRestart -= Rewind;
        EventDispatcher.onNewControlledAvatar -= OnNewAvatar;
        EventDispatcher.onEndBallKilled -= OnFinishLvl;
    }

    private void Update()
    {
        if(!activated)
        {
            foreach (var avatar in avatars)
            {
                //when the NewControlledAvatar event is made, the avatar is not instantiated,
                //we add the !avatar.Equals(null) to prevent that
                if (avatar == null || avatar.Equals(null))
                {
                    continue;
                }
                // Distances are in tiles of 4 units. For example, with startSpawningDistance 5 and
                // this object at z = 100, an avatar at z = 81 is 19 ≤ 20 away and enables the
                // logic. This happens only once until Clear resets activated.
                if (transform.position.z - avatar.transform.position.z <= startSpawningDistance * tileSize)
                {
                    spawnerLogic.EnableSpawner();
                    activated = true;
                    break;
                }
            }
        }

        if (activated && !deactivated)
        {
            if (Avatar.GetInputControlledAvatar())
            {

                // For example, with stopSpawningDistance 2, the logic stops once the controlled
                // avatar reaches z = 108 for a spawner at z = 100. deactivated then keeps this
                // from repeating.
                if (Avatar.GetInputControlledAvatar().transform.position.z - transform.position.z >= stopSpawningDistance * tileSize)
                {
                    spawnerLogic.DisableSpawner();
                    deactivated = true;
                }
            }
        }
        
    }

    private void OnNewAvatar(Avatar avatar)
    {
        if (avatars != null && !avatars.Contains(avatar))
        {
            avatars.Add(avatar);
        }
    }

    private void OnFinishLvl()
    {
        // Disabling the component stops Update's distance checks. Clear turns it back on.
        enabled = false;
    }

    public void Clear()
    {
        enabled = true;
        gameObject.SetActive(true);

        if (animator != null)
        {
            animator.Clear();
        }

        if (shootableTarget)
        {
            EventDispatcher.ShootableSpawned(gameObject);
        }
        // Resetting both flags lets Update run the start and stop distance checks again.
        activated = false;
        deactivated = false;
        if (spawnerLogic != null)
        {
            spawnerLogic.Clear();
        }
    }

    /// <summary>
    /// Kill(false), as QuestionMarkSpawner's DestroySpawned uses, hides the object without
    /// reporting EnemyKilled.
    /// </summary>
    public void Kill(bool killedByDamage)
    {
        gameObject.SetActive(false);

        if (shootableTarget)
        {
            EventDispatcher.ShootableDestroyed(gameObject);
        }

        if (killedByDamage && countAsEnemy)
        {
            EventDispatcher.EnemyKilled(gameObject);
        }
    }

    private void Rewind()
    {
        if (shootableTarget)
        {
            EventDispatcher.ShootableDestroyed(gameObject);
        }

        if (animator != null)
        {
            animator.Deactivate();
        }

        // Rewind leaves activated and deactivated as they are, so the distance checks stay
        // finished until Clear runs.
        spawnerLogic.DisableSpawner();
    }

    /// <summary>
    /// Skips the start distance check by marking the logic as activated. The stop distance check in
    /// Update still applies.
    /// </summary>
    public void ForceActivateSpawner()
    {
        spawnerLogic.EnableSpawner();
        activated = true;
    }
}
