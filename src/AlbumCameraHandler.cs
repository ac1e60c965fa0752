using UnityEngine;

/// <summary>
/// This class is in charge to manager the camera controls
/// it works as an inteface to manage all others cam types and not break any rule,
/// this class will try to make easyer the addition or extroction of features like
/// scroll and zoom.
/// </summary>
public class AlbumCameraHandler : Singleton<AlbumCameraHandler>
{
    // Max and min zoom levels.
    public float minZoom = 30;
    /// <summary>
    /// Both values are orthographic sizes, so minZoom is the closest view and maxZoom the widest.
    /// </summary>
    public float maxZoom = 60;

    // automatic zoom
    [SerializeField]
    private AlbumAutoZoom albumZoom;

    // reference cached to the album camera.
    private AlbumCamera _albumCamera;

    /// <summary>
    /// Looked up on the root of Camera.main on first use, and again whenever the cached reference
    /// is null or destroyed.
    /// </summary>
    private AlbumCamera albumCamera {
        get {
            if ( _albumCamera == null) {
                _albumCamera = Camera.main.transform.root.
                    GetComponent<AlbumCamera>();
            }
            return _albumCamera;
        }
    }


    // reference cached to the camera mover.
    private AlbumCameraMover _cameraMover;
    private AlbumCameraMover cameraMover {
        get {
            if ( _cameraMover == null) {
                _cameraMover = Camera.main.transform.root.
                    GetComponent<AlbumCameraMover>();
            }
            return _cameraMover;
        }
    }

    // all controls linked to this object.
    private IAlbumCameraControl[] controls;

    // indicates if any control is enabled or disabled.
    private bool controlsEnabled = true;
    public bool ControlsEnabled
    {
        get { return controlsEnabled; }
        // Sends the state to every control gathered in Awake, so it must not be set before Awake
        // runs.
        set
        {
            controlsEnabled = value;
            // send messages to all subscribers.
            for (int c = 0; c < controls.Length; ++c)
            {
                controls[c].SetEnable(controlsEnabled);
            }
        }

    }

    /// <summary>
    /// awake method, let's take all controls to provide easy access to the
    /// movements updates.
    /// </summary>
    protected override void Awake()
    {
        base.Awake();

        // Collects controls only from this GameObject, not from its children. Controls added later
        // are not notified.
        controls = GetComponents<IAlbumCameraControl>();
    }

    /// <summary>
    /// determines if there is only one touch and if it's drage
    /// the z value.
    /// </summary>
    /// <returns>true if there is one touch or one mouse click</returns>
    public bool OneTouch()
    {
        // True for exactly one touch, or for no touches with the left mouse button held. Two or
        // more touches give false.
        if (Input.touchCount == 1)
        {
            return true;
        }
        // desktop checker.
        if (Input.touchCount == 0 && Input.GetMouseButton(0))
        {
            return true;
        }

        return false;
    }
    
    /// <summary>
    /// Return the Z value, used to update the scroll bar beyond the camera
    /// handler.
    /// </summary>
    public float GetZ()
    {
        return cameraMover.position.z;
    }

    /// <summary>
    /// Try to force a movement without animation (direct jump).
    /// </summary>
    public void ForceZ(float z)
    {
        cameraMover.ForceZ(z);
    }
    
    /// <summary>
    /// Sets new cam zoom.
    /// </summary>
    /// <param name="zoom">zoom</param>
    public void SetZoom(float zoom)
    {
        albumCamera.orthographicSize = zoom;
    }

    /// <summary>
    /// Get the zoom.
    /// </summary>
    /// <returns>the current zoom</returns>
    public float GetZoom()
    {
        return albumCamera.orthographicSize;
    }
    /// <summary>
    /// Returns a multiplier to be used with the drag to keep a natural feeling independent of
    /// the zoom.
    /// </summary>
    public float GetZoomedDragSpeedMult()
    {
        // Equals 1 at minZoom. With the defaults, a zoom of 60 gives 60 / 30 = 2.
        return albumCamera.orthographicSize/ minZoom;
    }
    
    /// <summary>
    /// Zooms to the minimum allowed zoom.
    /// </summary>
    public void ForceZoomIn()
    {
        SetZoom(minZoom);
    }
    public void DoPastingZoom(float targetZoom, bool enableAutoZoom)
    {
        // targetZoom is an offset above minZoom. With the defaults, 5 animates the zoom to 35.
        // Requires albumZoom to be assigned.
        StartCoroutine(albumZoom.DoZoomTo(minZoom + targetZoom, enableAutoZoom));
    }
}
