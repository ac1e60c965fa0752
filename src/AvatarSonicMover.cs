/*
 * Turns input into continuous sonic-style movement by writing a unit-per-axis direction and a
 * speed into the avatar's shared move state and switching the move layer to it. Speed doubles when
 * the same direction is pressed again. ForceMove writes the given translation directly, and
 * EndMove flags the running move for interruption.
 */
using UnityEngine;

/// <summary>
/// Sonic-like movement controller of the Avatar
/// </summary>
public class AvatarSonicMover : AvatarMover {

    //Remote Game Design Parameters
    static float speedMultiplier = 2f;
	static float moveSlowPace = 0.2f;
    static float moveSlowDuration = 0.05f;

    /// <summary>
    /// Runs once before the type is first used, handing its static parameters to the remote game
    /// design processor before any Move reads them.
    /// </summary>
    static AvatarSonicMover()
    {
        TaldeDex.RemoteGameDesign.ProcessStaticParams(typeof(AvatarSonicMover));
    }

    protected override AvatarMoveState GetMoveState()
    {
        return new AvatarSonicMoveState(avatar);
    }

    #region InputControlled Move
    public override void Move(Vector2 moveInput, bool longMove = false) {

        // Move events fire before the life-state check, so a refused move still reports them.
        CheckMoveEvents(moveInput);

        //cancels aim to enable move
        if (avatar.ShootLayerState is AvatarShootState && !PlayerInput.useConeToShoot)
        {
            (avatar.ShootLayerState as AvatarShootState).interruptShoot = true;
        }

        if (!avatar.isRewinding && (!(avatar.LifeLayerState is AvatarLifeIdleState)))
        {
            return;
        }

        // Each pressed axis contributes plus or minus 1, so diagonal input gives (1,0,1) rather
        // than a normalized vector.
        Vector3 targetMovement = Vector3.zero;
        if(moveInput.x != 0)
        {
            targetMovement +=
                Vector3.right * Mathf.Sign(moveInput.x);
        }
        if (moveInput.y != 0)
        {
            targetMovement +=
                Vector3.forward * Mathf.Sign(moveInput.y);
        }

        //Linked to Base Rewindable State
        Singleton<TimeScaleHandler>.GetInstance().SlowPace(moveSlowPace, moveSlowDuration);

        //Boost Speed by double if going same direction
        avatar.moveState.speed = moveSpeed * ((targetMovement == avatar.moveState.translation) ? speedMultiplier : 1);

        // The speed comparison above reads the previous translation, so it must run before this
        // assignment; pressing right while already moving right with moveSpeed 3 gives speed 6.
        avatar.moveState.translation = targetMovement;
		avatar.SwitchState (Avatar.StateLayer.Move, avatar.moveState,!avatar.isRewinding);
	}
	#endregion

	#region Controled Move
	/// <summary>
	/// Forces the movement no edge (easeOutBack)
	/// </summary>
	/// <param name="translation">Movement Vector.</param>
	public override void ForceMove(Vector3 translation, float speed) {
        // Unlike Move, the shot is interrupted even in cone mode.
        if (avatar.ShootLayerState is AvatarShootState)
        {
            (avatar.ShootLayerState as AvatarShootState).interruptShoot = true;
        }

        if (!avatar.isRewinding && !(avatar.LifeLayerState is AvatarLifeIdleState))
        {
            return;
        }

        avatar.moveState.translation = translation;
        avatar.moveState.speed = speed;
        avatar.SwitchState(Avatar.StateLayer.Move, avatar.moveState, !avatar.isRewinding);
    }
    #endregion

    #region Interruptions
    /// <summary>
    /// Stops any movement gracefully leaving the avatar waiting without transition.
    /// </summary>
    public override void EndMove() {
        // The flag is only raised while the life layer and the move layer are both idle, unless
        // rewinding.
        if (!avatar.isRewinding && (!(avatar.LifeLayerState is AvatarLifeIdleState) || !(avatar.MoveLayerState is AvatarMoveIdleState)))
        {
            return;
        }
        avatar.moveState.interrupt = true;
    }
    #endregion

}
