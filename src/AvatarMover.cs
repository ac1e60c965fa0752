using UnityEngine;

/// <summary>
/// Base class for any avatar movement kind
/// </summary>
public abstract class AvatarMover : MonoBehaviour {
    
	[HideInInspector]
	public float moveSpeed;

    /// <summary>
    /// Assigned in Awake; subclasses that override Awake must call base.Awake before using it.
    /// </summary>
    protected Avatar avatar;
    /// <summary>
    /// Stays true until the first CheckMoveEvents call, so PlayerFirstMove is dispatched once per
    /// mover.
    /// </summary>
    protected bool firstMove;
    protected float lastTeleportTime = 0;

    /// <summary>
    /// Avatar movement kind options at Factory
    /// </summary>
    /// <remarks>New kinds implies at least a new State and probably a new Mover and/or MoveChecker pair.</remarks>
    public enum Kind { Sonic, Step, StepV2 }


    #region Abstract Methods
    /// <summary>
    /// Gets the classic move state for this kind.
    /// Needed for random initial enter state at Avatar.
    /// </summary>
    /// <returns>The designed move state for this kind to enter at start.</returns>
    protected abstract AvatarMoveState GetMoveState();

    /// <summary>
    /// Input Controlled move.
    /// </summary>
    /// <param name="moveInput">Raw axis movement input.</param>
    /// <param name="longMove">If set to <c>true</c> long move.</param>
    public abstract void Move(Vector2 moveInput, bool longMove = false);

    /// <summary>
    /// Force your avatar to move to a given direction.
    /// </summary>
    /// <param name="translation">Movement Vector.</param>
    /// <param name="speed"> Speed of movement.</param>
    public abstract void ForceMove(Vector3 translation, float speed);

    /// <summary>
    /// Force the current movement to end.
    /// </summary>
    public abstract void EndMove();
    #endregion

    protected virtual void Awake() {
		avatar = GetComponent<Avatar> ();
		firstMove = true;
	}

    protected virtual void Start()
    {
        // Start runs after every Awake, so avatar is already set when the initial move state is
        // applied.
        avatar.SetMoveState(GetMoveState());
    }

    protected virtual void CheckMoveEvents(Vector2 moveInput)
    {
        if(firstMove)
        {
            firstMove = false;
            EventDispatcher.PlayerFirstMove();

        }
        // Each axis raises its own event, so a diagonal input dispatches two direction events.
        if(moveInput.y > 0)
        {
            EventDispatcher.PlayerMoveForward();
        }
        if (moveInput.x > 0)
        {
            EventDispatcher.PlayerMoveRight();
        }
        if (moveInput.y < 0)
        {
            EventDispatcher.PlayerMoveBack();
        }
        if (moveInput.x < 0)
        {
            EventDispatcher.PlayerMoveLeft();
        }
    }

    #region Forced Movement
    /// <summary>
    /// Forced movement when moved by another entity.
    /// </summary>
    /// <param name="destination">Destination point to be moved to.</param>
    /// <param name="useDelay">If should have a delay in Step states.</param>
	public virtual void BeSucked(Vector3 destination, bool useDelay) {
        // Outside a rewind, only an avatar with an idle life layer that is not already being
        // sucked can be pulled; during a rewind the pull always goes through.
        if(!avatar.isRewinding && (!(avatar.LifeLayerState is AvatarLifeIdleState) || avatar.MoveLayerState is AvatarSuckedState))
        {
            return;
        }
		// Stored as an offset from the current position, not as an absolute point.
		avatar.suckedState.translation = destination - transform.position;
        avatar.suckedState.delay = useDelay ? avatar.GetSuckedDelay() : 0;
        avatar.SwitchState(Avatar.StateLayer.Move, avatar.suckedState, !avatar.isRewinding);
    }

    /// <summary>
    /// Forced and delayed movement when Teleported or moved by another entity with a teleporting force.
    /// </summary>
    /// <param name="destination">Destination point to be moved to</param>
    /// <param name="speed">Movement Speed</param>
    /// <param name="cooldown">Teleport cooldown (used to input controlled avatar to avoid teleport multiple time)</param>
	public virtual void Teleport(Vector3 destination, float speed, float cooldown = 0) {
        if(!avatar.isRewinding && (!(avatar.LifeLayerState is AvatarLifeIdleState) || avatar.MoveLayerState is AvatarTeleportingState))
        {
            return;
        }

        // Only player-controlled avatars honour the cooldown. E.g. last teleport at 10 s with
        // cooldown 1 blocks every request while Time.time is 11 or less.
        if(avatar.isPlayerControlled && (lastTeleportTime + cooldown >= Time.time))
        {
            return;
        }
        // The time is taken when the teleport is accepted, so the cooldown counts from the
        // request.
        lastTeleportTime = Time.time;
        avatar.teleportingState.finalPos = destination;
        avatar.teleportingState.speed = speed;
        avatar.teleportingState.postTeleportInvencibility = Avatar.postTeleportInvencibility;
        avatar.SwitchState(Avatar.StateLayer.Move, avatar.teleportingState, !avatar.isRewinding);
	}
	#endregion

}
