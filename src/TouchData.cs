using UnityEngine;

/// <summary>
/// Class to store touch state for tap and swype detection
/// </summary>
public class TouchData
{
    /// <summary>
    /// Gets the touch identifier.
    /// </summary>
    /// <value>The touch identifier.</value>
    public int touchId { get; private set; }

	//meta data used on Touch Handler
	public bool shooting = false;
	public bool shootCanceled = false;
	public bool moved = false;

    private Touch touch;
    private Vector2 startPosition;
    private float startTime;

    private Vector2 lastPosition;
    private float lastTime;

    /// <summary>
    /// Once set, it stays set for the rest of the touch, and the touch then counts as ending.
    /// </summary>
    private bool tooFast;
    private float pressure;
    //prevent touch ending always...
    private bool forcedEnd;

    //if speed is calculated on screen proportion per second
    private const float maxSpeed = 100f;

    #region Constructors
    /// <summary>
    /// Initializes a new instance of the <see cref="TouchData"/> class.
    /// </summary>
    /// <param name="touch">Touch.</param>
    public TouchData (Touch touch)
    {
        this.touchId = touch.fingerId;
        this.touch = touch;
        // Unscaled time, so time scale changes do not alter tap durations or swipe speed.
        startTime = Time.unscaledTime;
        lastTime = Time.unscaledTime;
        startPosition = touch.position;
        lastPosition = touch.position;
        shootCanceled = false;
        shooting = false;
        moved = false;
        tooFast = false;
        // Pressure reads 1 until the first update.
        pressure = 1;
        forcedEnd = false;
	}
    #endregion

    #region Data Update/ Checks
    /// <summary>
    /// Updating touch last state and time.
    /// </summary>
    /// <param name="touch">Touch.</param>
    public void UpdateTouch(Touch touch)
    {
        this.touch = touch;

        // Speed in screen widths per second. E.g. 540 px in 0.004 s on a 1080 px wide screen is
        // 125, above the limit of 100.
        if( ((touch.position - lastPosition).magnitude / Screen.width) / (Time.unscaledTime - lastTime) > maxSpeed)
        {
            tooFast = true;
        }

        lastPosition = touch.position;
        lastTime = Time.unscaledTime;

        if (touch.maximumPossiblePressure > 1)
        {
            // Maps 1 to 0 and the maximum to 1. E.g. maximum 4 and pressure 2.5 give 0.5. Devices
            // with a maximum of 1 or less get a fixed 0.333.
            pressure = (touch.pressure - 1) / (touch.maximumPossiblePressure - 1);
        }
        else
        {
            pressure = .333f;
        }
    }

    public void ForceEnd()
    {
        // Once set, IsTouchEnding stays true.
        forcedEnd = true;
    }
    #endregion

    #region Data Getters
    /// <summary>
    /// Gets the movement.
    /// </summary>
    /// <returns>The movement.</returns>
    public Vector2 GetMovement()
    {
        // Total pixel offset from where the touch started, not from the last update.
        return touch.position - startPosition;
    }

    /// <summary>
    /// Gets the time.
    /// </summary>
    /// <returns>The time.</returns>
    public float GetTime()
    {
        return Time.unscaledTime - startTime;
    }

    /// <summary>
    /// Gets the view port position.
    /// </summary>
    /// <returns>The view port position.</returns>
    public Vector2 GetViewPortPosition()
    {
        // Runs from 0 to 1 across the screen while the touch is on it.
        return new Vector2(
            touch.position.x/ Screen.width,
            touch.position.y/ Screen.height);
    }

    /// <summary>
    /// Determines whether this instance is touch starting.
    /// </summary>
    /// <returns><c>true</c> if this instance is touch starting.</returns>
    public bool IsTouchStarting()
    {
        return touch.phase == TouchPhase.Began;
    }

    /// <summary>
    /// Determines whether this instance is touch ending.
    /// </summary>
    /// <returns><c>true</c> if this instance is touch ending.</returns>
    public bool IsTouchEnding()
    {
        return tooFast || forcedEnd || touch.phase == TouchPhase.Ended || touch.phase == TouchPhase.Canceled;
    }

    /// <summary>
    /// Determines whether this instance is touch moving.
    /// </summary>
    /// <returns><c>true</c> if this instance is touch moving.</returns>
    public bool IsTouchMoving()
    {
        return !tooFast || touch.phase == TouchPhase.Moved || touch.phase == TouchPhase.Stationary;
    }

    /// <summary>
    /// String representation of the touch data state for use at touch controlles debuging.
    /// </summary>
    public override string ToString()
    {
        return string.Format("[touchId:{0} startPosition:{1} currentPosition:{2} startTime:{3} currentTime:{4} phase:{5}]", touchId,
            this.startPosition, this.touch.position, this.startTime, Time.unscaledTime, this.touch.phase);
    }

    /// <summary>
    /// Gets the pressure.
    /// </summary>
    /// <returns>The pressure.</returns>
    public float GetPressure()
    {
        return pressure;
    }
    #endregion

}
