using UnityEngine;

/// <summary>
/// Input handler for buttons and axis input
/// </summary>
/// <remarks>
/// Only tested with Standalone builds.
/// </remarks>
public class ButtonsHandler : InputHandler
{
    /// <summary>
    /// Dead zone: axis values below 0.05 in magnitude count as no input.
    /// </summary>
    private const float axisMinMove = 0.05f;
    private const float axisMaxMove = 0.95f;
    private const float axisIgnoreTimeLong = 0.2f;
    private const float axisIgnoreTimeShort = 0.10f;

    //Internal control attributes
    private float axisIgnoring = 0;
    private bool buttonShooting = false;
    private bool coneMode = false;

    public override void Init( PlayerInput playerInput, Avatar avatar)
    {
        base.Init(playerInput, avatar);
        bool coneShooter = false;
        foreach (ConeChecker cc in avatar.GetComponentsInChildren<ConeChecker>())
        {
            coneShooter |= cc.type == ConeChecker.Type.Shoot;
        }

        // Cone mode needs both the global flag and a Shoot cone on the avatar.
        coneMode = PlayerInput.useConeToShoot && coneShooter;
    }

    /// <summary>
    /// Destructor method.
    /// </summary>
    public override void Destroy()
    {

    }

    /// <summary>
    /// interface implementation method
    /// needed for custom update loop.
    /// </summary>
    public override void Update()
    {
        CheckMoving();
        CheckShooting();
    }

    /// <summary>
    /// Validates an axis movement like button press
    /// ignoring spiral movements and fixing a small time between moves to
    /// filter some controler changes.
    /// </summary>
    /// <returns>The axis move value.</returns>
    /// <param name="axisMove">Value from GetAxis.</param>
    private float CheckAxisMove(float axisMove)
    {
        if (Mathf.Abs(axisMove) < axisMinMove)
        {
            return 0;
        }

        // Any accepted value starts a lockout: 0.1 s for a full push above 0.95, 0.2 s for a
        // partial one. Holding the stick therefore repeats moves at that rate.
        axisIgnoring = Mathf.Abs(axisMove) > axisMaxMove ? axisIgnoreTimeShort : axisIgnoreTimeLong;

        return axisMove;
    }

    #region Shoot Controlls
    /// <summary>
    /// Checks Shoot controlls
    /// Fixing press, release and hold button states.
    /// </summary>
    private void CheckShooting()
    {
        if (Input.GetButtonDown(PlayerInput.FIRE_BTN))
        {
            buttonShooting = true;
            if (coneMode)
            {
                avatar.Power();
            }
            else
            {
                avatar.Shoot(.333f);
            }
        }

        // Shooting also ends when the button is no longer held, which covers a release missed
        // between frames.
        if (Input.GetButtonUp(PlayerInput.FIRE_BTN) || (buttonShooting && !Input.GetButton(PlayerInput.FIRE_BTN)))
        {
            buttonShooting = false;
            if (coneMode)
            {
                avatar.EndPower(0);
            }
            else
            {
                avatar.EndShoot();
            }
        }
    }
    #endregion

    #region Move Controlls
    /// <summary>
    /// Check Movement controlls.
    /// fixing Axis Controle "single click" and multiple axis presses
    /// </summary>
    private void CheckMoving()
    {
        Vector2 moveInput = Vector2.zero;
        // During the lockout no axis is read, so moveInput stays zero and no move is sent.
        if (axisIgnoring > 0)
        {
            axisIgnoring -= Time.deltaTime;
        }
        else
        {
            moveInput.x = CheckAxisMove(Input.GetAxis(PlayerInput.HORIZONTAL_AXIS));
            moveInput.y = CheckAxisMove(Input.GetAxis(PlayerInput.VERTICAL_AXIS));

            // Only the stronger axis is kept, as ±1; on a tie the horizontal is dropped. E.g.
            // (0.6,-0.8) gives (0,-1).
            if (Mathf.Abs(moveInput.x) > Mathf.Abs(moveInput.y))
            {
                moveInput.x = Mathf.Sign(moveInput.x);
                moveInput.y = 0;
            }
            else if (Mathf.Abs(moveInput.y) > Mathf.Abs(moveInput.x))
            {
                moveInput.x = 0;
                moveInput.y = Mathf.Sign(moveInput.y);
            }
            else if (Mathf.Abs(moveInput.y) == Mathf.Abs(moveInput.x))
            {
                moveInput.x = 0;
            }
        }

        if (moveInput.magnitude > 0)
        {
            avatar.Move(moveInput);
        }
    }
    #endregion

}
