using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// Rapid zoom on album, with one or two click, uses IAlbumCameraControl interface to
/// be activated and diasabled.
/// </summary>
public class AlbumAutoZoom : MonoBehaviour, IAlbumCameraControl, IPointerClickHandler
{
    private const string ALBUM_UI_ZOOM_IN = "ui_album_zoom_in";
    private const string ALBUM_UI_ZOOM_OUT = "ui_album_zoom_out";

    // Handler to manage the cam.
    private AlbumCameraHandler handler;

    // State of the automatic zoom, this is set with the second touch.
    private float zoomDirection;

    /// <summary>
    /// Maximum gap in seconds between two clicks for them to count as a double click. With 0.25,
    /// clicks at 1.0 s and 1.2 s zoom; clicks at 1.0 s and 1.3 s do not.
    /// </summary>
    [SerializeField]
    private float clicksTime = 0.25f;
    /// <summary>
    /// Change in orthographic size per second. With limits 30 and 60, a value of 100 crosses the
    /// whole range in 0.3 s.
    /// </summary>
    [SerializeField]
    private float zoomSpeed = 100;

    // Timestamp of the last click, to determine if there was a double click.
    private float lastClickTime = -1f;

    // To determine if the double click is enabled or disabled.
    private bool zoomEnabled = true;

    void Start()
    {
        handler = Singleton<AlbumCameraHandler>.GetInstance();
    }

    void Update()
    {
        // if the auto zoom is disabled, clear the previous zoom
        // and return.
        if (!zoomEnabled)
        {
            zoomDirection = 0;
            return;
        }

        // zoom updates, only if the direction is not none.
        if (zoomDirection != 0)
        {
            // if there is not zoom, just ignore and set the direction to none.
            if (zoomDirection != 0 &&
                Input.touchCount < 2 &&
                Input.GetMouseButton(0) == false)
            {
                // current zoom.
                float newZoom = handler.GetZoom();

                // modify newZoom based on the zoomSpeed, deltaTime and the desired direction.
                newZoom += zoomDirection * zoomSpeed * Time.deltaTime;

                // clamp the value to keep it isside of the min and max zoom of the
                // camera handler.
                newZoom = Mathf.Clamp(
                    newZoom,
                    handler.minZoom,
                    handler.maxZoom
                    );

                // if the limit are already reached, ignore any forward movement.
                if (newZoom == handler.minZoom || newZoom == handler.maxZoom)
                {
                    // Reaching either limit ends the motion. The clamped value is still applied on
                    // this frame.
                    zoomDirection = 0;
                }
                // update the zoom.
                handler.SetZoom(newZoom);
            }
            else
            {
                // ignore the zoom if there is more than one.
                zoomDirection = 0;
            }
        }
    }

    /// <summary>
    /// Check if it's a double click or first single click.
    /// To determine the direction of the zoom.
    /// </summary>
    public void OnPointerClick(PointerEventData eventData)
    {
        if (!zoomEnabled)
        {
            return;
        }

        // A click during a pinch is ignored and does not update the double-click timestamp.
        if (Input.touchCount < 2)
        {
            // detect double click.
            if (Time.time - lastClickTime < clicksTime)
            {
                // The first click only records its time. A second click within clicksTime picks
                // the direction.
                zoomDirection = CalculateDirection();
            }
            // Updated on every click, so a third quick click picks the direction again.
            lastClickTime = Time.time;
        }
    }

    /// <summary>
    /// Returns +1 (toward maxZoom, a wider view) when the zoom is nearer minZoom or exactly midway,
    /// and -1 otherwise. With limits 30 and 60, a zoom of 40 gives +1, 45 gives +1 and 50 gives -1.
    /// </summary>
    private float CalculateDirection()
    {
        float zoomValue = handler.GetZoom();

        // if distance between min and current is less than distance
        // between current and max the impulse is to the max.
        if (Mathf.Abs(zoomValue - handler.maxZoom) >= Mathf.Abs(zoomValue - handler.minZoom)) {
            WwiseEventManager.SendSFXEvent(ALBUM_UI_ZOOM_OUT,gameObject);
            return 1f;
        }

        // is closest to the min, so the impulse is to the min.
        WwiseEventManager.SendSFXEvent(ALBUM_UI_ZOOM_IN, gameObject);
        return -1f;
        
    }

    /// <summary>
    /// Method to activate or deactivate the zoom.
    /// </summary>
    public void SetEnable(bool state)
    {
        zoomEnabled = state;
        if (!state)
        {
            // disable and clear the current zoom.
            zoomDirection = 0;
        }
    }

    public bool IsEnabled()
    {
        return zoomEnabled;
    }

    /// <summary>
    /// Moves linearly at zoomSpeed/20 per unscaled second (5 with the default), so it keeps running
    /// when timeScale is 0. The target is not clamped to min/max. If enableAutoZoom is false,
    /// double-click zoom stays off afterwards. If it is true, double-click zoom is turned on at the
    /// end even if it was off before.
    /// </summary>
    public System.Collections.IEnumerator DoZoomTo(float targetZoom, bool enableAutoZoom)
    {
        float speed = zoomSpeed / 20;
        if ( !enableAutoZoom )
            zoomEnabled = false;
        float oriZoom = handler.GetZoom();
        float zoom = oriZoom;
        float direction = 0;

        direction = Mathf.Sign(targetZoom - zoom);
        while( Mathf.Abs(zoom - targetZoom) > 0.1f ) {
            float modification = direction * speed * Time.unscaledDeltaTime;
            // Snaps to the target when this step would pass it. For example, at 39.8 moving up by
            // 0.3 toward 40, the step would reach 40.1, so the zoom becomes 40.
            if( ((zoom + modification) - targetZoom) * -direction < 0)
                zoom = targetZoom;
            else
                zoom += modification;

            handler.SetZoom(zoom);
            yield return null;
        }
        // Sets the exact target, because the loop may stop up to 0.1 short, or may not run at all.
        handler.SetZoom(targetZoom);

        if ( enableAutoZoom )
        zoomEnabled = true;
    }
}
