/*
 * Keeps a freely moving avatar inside playable floor and reacts to obstacles while it moves.
 * ValidMove accepts every translation unchanged, so limits are enforced after the fact. On each
 * frame in which the move layer holds an AvatarMoveState, Update probes the leading edge for floor
 * and reverses the move with ForceMove if none is found. It then tracks which floor the center
 * stands on so it can fire area activation callbacks. Trigger contacts push a player-controlled
 * avatar back along its dominant axis and deal one point of damage to damage receptors, and the
 * start of a rewind disables the component.
 */
using UnityEngine;

/// <summary>
/// Validates the Sonic-like movement of the Avatar (continuous in any direction and opponent obstructed)
/// </summary>
/// <remarks>
/// The sonic movement is more free and may not rely on the current Floor grid.
/// But it should stop at obstacles and limits.
/// </remarks>
public class AvatarSonicMoveChecker : MonoBehaviour, IMoveChecker {

	private LevelInfo levelInfo;
	private Avatar avatar;
    private BoxCollider boxCollider;
    /// <summary>
    /// Floor that last contained the leading-edge probe, reused so the level lookup only runs once
    /// the probe has left it.
    /// </summary>
    private Floor lastFloorChecked;
    /// <summary>
    /// Floor under the avatar's center, used to detect area changes for the activation callbacks.
    /// </summary>
    private Floor lastFloorSteppedOn;
    /// <summary>
    /// Time.time of the last handled hit, so several triggers in one frame push the avatar only
    /// once.
    /// </summary>
    private float lastObstacleHitTime = 0;

    private void Awake()
    {
        levelInfo = Singleton< LevelInfo >.GetInstance();
        avatar = GetComponent<Avatar>();
        boxCollider = GetComponent<BoxCollider>();

        EventDispatcher.onStartRewind += OnStartRewind;
	}

    private void OnDestroy()
    {
        EventDispatcher.onStartRewind -= OnStartRewind;
    }

    private void OnStartRewind()
    {
        enabled = false;
    }

    private void Update()
    {
        if(avatar.MoveLayerState is AvatarMoveState)
        {
            CheckLimits();
            CheckStep();
        }
    }


    public Vector3 ValidMove(Vector3 origin, Vector3 translation)
    {
        return translation;
    }

    #region Limits and Floor Steps
    private void CheckLimits()
    {
        Vector3 position = transform.position;
        // The probe moves half the collider size along each axis with motion, scaled by the
        // translation component; with a unit translation (1,0,0) and a box 2 wide, it sits 1 unit
        // right of the center, on the leading face.
        if (Mathf.Abs( avatar.moveState.translation.x ) > 0)
        {
            position += Vector3.right * avatar.moveState.translation.x * boxCollider.size.x / 2;
        }
        if (Mathf.Abs(avatar.moveState.translation.z) > 0)
        {
            position += Vector3.forward * avatar.moveState.translation.z * boxCollider.size.z / 2;
        }

        bool onFloor = false;
        if (lastFloorChecked != null)
        {
            onFloor = lastFloorChecked.IsOnFloor(position);
        }
        if(!onFloor)
        {
            lastFloorChecked = levelInfo.GetPlayableFloor(position);
            onFloor = lastFloorChecked != null;
        }

        if(!onFloor)
        {
            // No floor under the probe reverses the current translation at the same speed,
            // bouncing the avatar back.
            avatar.ForceMove(-avatar.moveState.translation, avatar.moveState.speed);
        }
    }

    private void CheckStep()
    {
        bool onFloor = false;
        if (lastFloorSteppedOn)
        {
            onFloor = lastFloorSteppedOn.IsOnFloor(transform.position);
        }

        // Leaving the tracked floor deactivates the precise activables of its parent Area before
        // the new floor's Area is activated, so exit always comes before enter; an empty spot
        // leaves the tracked floor null until the center is on floor again.
        if (!onFloor)
        {
            if (lastFloorSteppedOn)
            {
                Area area = lastFloorSteppedOn.GetComponentInParent<Area>();
                foreach (IAreaPreciseActivable iapa in area.GetComponents<IAreaPreciseActivable>())
                {
                    iapa.OnDeactivation(gameObject);
                }
            }

            lastFloorSteppedOn = levelInfo.GetPlayableFloor(transform.position);

            if (lastFloorSteppedOn)
            {
                Area area = lastFloorSteppedOn.GetComponentInParent<Area>();
                foreach (IAreaPreciseActivable iapa in area.GetComponents<IAreaPreciseActivable>())
                {
                    iapa.OnActivation(gameObject);
                }
            }
        }
    }
    #endregion

    #region Obstacle Hit
    private void OnTriggerEnter(Collider otherCollider)
    {
        if(Rewinder.isRewinding)
        {
            return;
        }

        Impenetrable impenetrable = otherCollider.GetComponent<Impenetrable>();
        if (impenetrable != null)
        {
            OnObstacleHit(impenetrable.gameObject);
        }

        // Checked independently of the Impenetrable test, so one collider carrying both components
        // causes both a push and one point of damage.
        IDamageReceptor dr = otherCollider.GetComponent<IDamageReceptor>();
        if(dr != null)
        {
            dr.OnDamage(1, gameObject);
        }
    }

    public void OnObstacleHit(GameObject obstacle)
    {
        if(!avatar.isPlayerControlled) 
        {
            return;
        }

        // Time.time is constant within a frame, so a second call in the same frame returns here.
        if(lastObstacleHitTime != Time.time)
        {
            lastObstacleHitTime = Time.time;
        }
        else
        {
            return;
        }

        if (avatar.MoveLayerState is AvatarMoveState)
        {
            Vector3 newDirection = transform.position - obstacle.transform.position;

            // The push axis is the dominant axis of the current translation (z when equal), and
            // its sign points away from the obstacle center: moving (1,0,0) into an obstacle at
            // greater x gives (-1,0,0).
            newDirection = Mathf.Abs(avatar.moveState.translation.x) > Mathf.Abs(avatar.moveState.translation.z) ?
                            Vector3.right * Mathf.Sign(newDirection.x) :
                            Vector3.forward * Mathf.Sign(newDirection.z);

            avatar.ForceMove(newDirection, avatar.moveState.speed);
        }
	}

    /// <summary>
    /// Always true for this movement kind, unlike the step checkers.
    /// </summary>
    public bool IsInvulnerableOnMove()
    {
        return true;
    }
	#endregion
}
