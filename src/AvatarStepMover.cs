/*
 * Moves the avatar in discrete steps. Each accepted input becomes a 4-unit offset per pressed axis
 * (8 with a long move), which the IMoveChecker on the same object validates before it is written
 * into the shared move state with the mover's speed. New input is only taken when both the life
 * and move layers are idle, so input never replaces a step midway. PreActivateFloor fires area
 * exit and enter callbacks when a destination lies in a different Area.
 */
using UnityEngine;

/// <summary>
/// Step Avatar movement controller
/// </summary>
/// <remarks>
/// Step movement does not require to consider sub metric positioning, 
/// a direction pressed outputs a fixed distance movement in that direction.
/// </remarks>
public class AvatarStepMover : AvatarMover
{
    /// <summary>
    /// Long moves double the distance only when this is true as well as the caller's longMove flag.
    /// </summary>
    private bool hasLongMove;
    private LevelInfo levelInfo;
    private IMoveChecker checker;
    private float baseMoveDistance = 4;
    private float moveDistance;

    protected override void Awake()
    {
        base.Awake();
        // Whichever IMoveChecker sits on the same object, so the component setup chooses which
        // validation the steps get.
        checker = GetComponent<IMoveChecker>();
        levelInfo = Singleton< LevelInfo >.GetInstance();
    }

    protected override AvatarMoveState GetMoveState()
    {
        return new AvatarStepMoveState(avatar);
    }

    #region InputControlled Move
    public override void Move(Vector2 moveInput, bool longMove = false) {

        CheckMoveEvents(moveInput);

        // Set before the state gate because VerifyMoveInput reads it: 4 normally, 8 for a long
        // move.
        moveDistance = baseMoveDistance * ( (longMove && hasLongMove) ? 2 : 1);

        //cancels aim to enable move
        if (avatar.ShootLayerState is AvatarShootState && !PlayerInput.useConeToShoot)
        {
            (avatar.ShootLayerState as AvatarShootState).interruptShoot = true;
        }

        if (!avatar.isRewinding && (!(avatar.LifeLayerState is AvatarLifeIdleState) || !(avatar.MoveLayerState is AvatarMoveIdleState)))
        {
            return;
        }

        Vector3 targetMovement = VerifyMoveInput(moveInput);

        // A step the checker reduces to zero leaves the move state untouched.
        if (targetMovement == Vector3.zero)
        {
            return;
        }

        avatar.moveState.translation = targetMovement;
        avatar.moveState.speed = moveSpeed;
		avatar.SwitchState (Avatar.StateLayer.Move, avatar.moveState, !avatar.isRewinding);
	}
	#endregion

	#region Controled Move
	/// <summary>
	/// Forces the movement no edge (easeOutBack)
	/// </summary>
	/// <param name="translation">Movement Vector.</param>
	public override void ForceMove(Vector3 translation, float speed) {
        if (avatar.ShootLayerState is AvatarShootState && !PlayerInput.useConeToShoot)
        {
            (avatar.ShootLayerState as AvatarShootState).interruptShoot = true;
        }

        if (!avatar.isRewinding && !(avatar.LifeLayerState is AvatarLifeIdleState))
        {
            return;
        }

        // The translation goes straight into the state without passing through the checker.
        avatar.moveState.translation = translation;
        avatar.moveState.speed = speed;
        avatar.SwitchState(Avatar.StateLayer.Move, avatar.moveState, !avatar.isRewinding);
    }
    #endregion

    #region Interruptions
    /// <summary>
    /// Does nothing, so a step started by Move is not cut short through this call.
    /// </summary>
    public override void EndMove() {
    }
    #endregion

    private Vector3 VerifyMoveInput(Vector2 moveInput)
    {
        Vector3 targetMovement = Vector3.zero;

        if (moveInput.x != 0)
        {
            targetMovement +=
                Vector3.right * moveDistance * Mathf.Sign(moveInput.x);
        }
        if (moveInput.y != 0)
        {
            targetMovement +=
                Vector3.forward * moveDistance * Mathf.Sign(moveInput.y);
        }

		// Input (1,1) with moveDistance 4 asks the checker about (4,0,4) from the avatar's current
		// position.
		return checker.ValidMove (avatar.transform.position, targetMovement);
	}

    #region Area Activations
    public void PreActivateFloor(Vector3 destination)
    {
        Floor floor = null;
        Area startArea = null;
        Area endArea = null;
        floor = levelInfo.GetPlayableFloor(transform.position);
        if (floor)
        {
            startArea = floor.GetComponentInParent<Area>();
        }
        floor = levelInfo.GetPlayableFloor(destination);
        if (floor)
        {
            endArea = floor.GetComponentInParent<Area>();
        }

        // Nothing fires when both points are in the same Area or both lack a floor; otherwise the
        // start Area is deactivated before the end Area is activated, and a side without an Area
        // is skipped.
        if (startArea != endArea)
        {
            if (startArea)
            {
                foreach (IAreaPreciseActivable iapa in startArea.GetComponents<IAreaPreciseActivable>())
                {
                    iapa.OnDeactivation(gameObject);
                }
            }

            if (endArea)
            {
                foreach (IAreaPreciseActivable iapa in endArea.GetComponents<IAreaPreciseActivable>())
                {
                    iapa.OnActivation(gameObject);
                }
            }
        }
    }
    #endregion

}
