/*
 * Sits on the avatar and drives it from input each frame. It holds a touch handler and a button
 * handler, initialises them in Start once the avatar is in the input-controlled state, and updates
 * them in order every frame. In cone mode it also starts or stops shooting depending on whether
 * the shooting cone sees enemies. The start of a rewind disables the component, which stops all of
 * these updates.
 */
using UnityEngine;

/// <summary>
/// Verifies player input to control and redirect to the Avatar client handlers.
/// </summary>
[RequireComponent(typeof(Avatar))]
public class PlayerInput : MonoBehaviour {

    /// <summary>
    /// Names of Unity Input Manager buttons and axes read by the handlers.
    /// </summary>
    public const string FIRE_BTN = "Fire1";
    public const string HORIZONTAL_AXIS = "Horizontal";
    public const string VERTICAL_AXIS = "Vertical";
    public const string LONG_BTN = "LongMove";
    public const bool SINGLE_TOUCH = true;

    //Remote Game Design attributes (internal configuration / stop flags)
    [TaldeDex.GameDesignParam("GAME", "", Help = "Auto shoot if are objectives inside the vision cone.")]
    public static bool useConeToShoot = true;
    [TaldeDex.GameDesignParam("GAME", "", Help = "Min swipe distance to detect as a movement.")]
    public static float swypeDistance = .1f; //Configured in Remote Game Design. (dynamic updated by outside.)
    [TaldeDex.GameDesignParam("GAME", "", Help = "Max time to be considered a touch and not a drag.")]
    public static float maxTouchTime = .2f; //Configured in Remote Game Design. (dynamic updated by outside.)

    /// <summary>
    /// Runs once before first use, passing the static design parameters above to the remote game
    /// design processor.
    /// </summary>
    static PlayerInput()
    {
        TaldeDex.RemoteGameDesign.ProcessStaticParams(typeof(PlayerInput));
    }

    private Avatar avatar;
    private InputHandler[] workingInputHandlers;
    private ConeChecker shootingCone;

    private void Awake ()
    {
        avatar = GetComponent<Avatar>();

        EventDispatcher.onStartRewind += Disable;

        // Fixed order: the touch handler updates before the button handler each frame.
        workingInputHandlers = new InputHandler[2];
        workingInputHandlers[0] = new TouchHandler();
        workingInputHandlers[1] = new ButtonsHandler();
    }

    private void Start()
    {
        avatar.SetControlState(Avatar.ControlState.InputControlled);

        foreach (ConeChecker cc in avatar.GetComponentsInChildren<ConeChecker>())
        {
            // With several shoot cones, the last one found is kept.
            if (cc.type == ConeChecker.Type.Shoot)
            {
                shootingCone = cc;
            }
        }

        // Done in Start rather than Awake so the handlers see the avatar already set to input
        // control.
        for (int i = 0; i < workingInputHandlers.Length; i++)
        {
            workingInputHandlers[i].Init(this, avatar);
        }
    }

    private void OnDestroy()
    {
        EventDispatcher.onStartRewind -= Disable;
        for (int i = 0; i < workingInputHandlers.Length; i++)
        {
            workingInputHandlers[i].Destroy();
        }
    }

    private void Disable()
    {
        enabled = false;
    }

    private void Update()
    {
        for (int i = 0; i < workingInputHandlers.Length; i++)
        {
            workingInputHandlers[i].Update();
        }

        //Controll shoot based on Cone Visions
        if (useConeToShoot && shootingCone != null)
        {
            bool inTarget = shootingCone.AreEnemiesInRange();
            // Shooting starts only from the idle shoot state and ends only from the shooting
            // state, so a target held across frames does not restart the shot.
            if( inTarget && avatar.ShootLayerState is AvatarShootIdleState)
            {
                avatar.Shoot(.333f);
            }
            if( !inTarget && avatar.ShootLayerState is AvatarShootState)
            {
                avatar.EndShoot();
            }
        }
	}


    #region Input Data Getters
    public Camera GetInputCamera()
    {
        return Camera.main;
    }

    /// <summary>
    /// gets the specific given input handler available in workingInputHandlers.
    /// </summary>
    /// <returns>The input handler.</returns>
    public T GetInputHandler<T>() where T : class
    {
        // Returns the first handler assignable to T, so GetInputHandler<ButtonsHandler>() yields
        // the second entry, and null if none matches.
        for (int i = 0; i < workingInputHandlers.Length; i++)
        {
            if(workingInputHandlers[i] is T)
            {
                return workingInputHandlers[i] as T;
            }
        }
        return null;
    }
    #endregion

}
