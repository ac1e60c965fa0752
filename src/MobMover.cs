/*
 * Positions a mob each frame by adding the offsets of every movement component on it, evaluated at
 * the mob's life time, to the position it started from. Time runs forward until any movement
 * reports a kill at the current position. Once a rewind starts, time runs backward and the mob
 * returns to the pool on reaching zero. Near the end of the level, it also pushes the mob back
 * along negative z.
 */
using UnityEngine;
using TaldeDex;

[RequireComponent(typeof(IKillable))]
public class MobMover : MonoBehaviour, IPoolable
{
    [GameDesignParam("MOBS", Help = "Push a mob backwards if it touches the end of the level.")]
    [SerializeField]
    private static float pushDistanceOnEndLevel = 5;

    /// <summary>
    /// Added to life time before the paths are evaluated, shifting where on its path the mob
    /// starts.
    /// </summary>
    public float timeDisplacement;
    [SerializeField]
    private bool clampTime;

    IMobMovement[] movements;
    IKillable killable;
    Collider mobCollider;

    public float lifeTime { get; private set; }
    public Vector3 initialPosition { get; set; }

    Vector3 previousPos = Vector3.zero;

    /// <summary>
    /// Set by the rewind event and cleared again only by Start.
    /// </summary>
    private bool rewinding;

    void Awake()
    {
        killable = GetComponent<IKillable>();
        movements = GetComponents<IMobMovement>();
        mobCollider = GetComponent<Collider>();
        EventDispatcher.onStartRewind += Rewind;
    }

    void Start()
    {
        initialPosition = transform.position;
        previousPos = initialPosition;
        lifeTime = 0;
        rewinding = false;
    }

    void OnDestroy()
    {
        EventDispatcher.onStartRewind -= Rewind;
    }
    
    public void PoolStart(bool firstTime)
    {
        if (!firstTime)
        {
            // On reuse, Start is run by hand to reset the initial position, life time and rewind
            // state.
            Start();
        }
    }

    public void PoolAwake(bool firstTime) { }

    public void PoolOnDestroy(bool realDestroy) { }

    void Update()
    {
        if (!rewinding)
        {
            lifeTime += Time.deltaTime;

            bool killedHere = false;
            for (int i = 0; i < movements.Length; i++)
            {
                // A single movement reporting a kill is enough.
                killedHere |= movements[i].IsKilledHere(transform.position);
            }

            if (killedHere)
            {
                killable.Kill(false);
            }
        }
        else
        {
            lifeTime -= Time.deltaTime;
            if (lifeTime <= 0)
            {
                Pool.Destroy(gameObject);
            }
        }

        // The position is recomputed from life time every frame, so running time backward retraces
        // the path.
        Vector3 pos = CalculateNewPosition(lifeTime);
        // A NaN in any component keeps the last valid position instead.
        if (float.IsNaN(pos.x) || float.IsNaN(pos.y) || float.IsNaN(pos.z))
            transform.position = previousPos;
        else
        {
            previousPos = pos;
            transform.position = pos;
        }
    }

    public Vector3 CalculateNewPosition(float t)
    {

        float time = t + timeDisplacement;

        // With clampTime, a negative time holds the mob at its path start until time catches up.
        if (time < 0 && clampTime)
            time = 0;

        Vector3 newPosition = initialPosition;

        foreach (IMobMovement movement in movements)
        {
            newPosition += movement.Path(time);
        }

        Floor lastFloor = null;
        float pushingZ = 0f;

        if (!Singleton<LevelInfo>.GetInstance().IsGeneratingLevel())
        {
            lastFloor = Singleton<LevelInfo>.GetInstance().GetLastFloor();
            // Threshold before the last floor: 2 units on a boss level, otherwise 8 times the
            // floor height. For example, height 2 puts the threshold 16 units short of the floor's
            // z.
            pushingZ = Singleton<LevelInfo>.GetInstance().IsBossLevel() ? -2 : -lastFloor.height * 8f;
        }

        // The push goes to every IPushable on the collider's object; it does not change the
        // position returned here.
        if (lastFloor != null && newPosition.z > lastFloor.transform.position.z + pushingZ && mobCollider != null)
        {
            IPushable[] pushables = mobCollider.GetComponents<IPushable>();

            foreach (IPushable pushable in pushables)
                pushable.Push(new Vector3(0, 0, -pushDistanceOnEndLevel), true);

        }

        return newPosition;
    }

    public void Rewind()
    {
        rewinding = true;
    }
}
