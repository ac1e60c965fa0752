using UnityEngine;

/// <summary>
/// Zoom control of the camera.
/// It uses the multitouch control (two fingers).
/// </summary>
public class AlbumZoom : MonoBehaviour, IAlbumCameraControl
{
    /// <summary>
    /// Change in orthographic size per pixel of change in finger distance. With 0.1, spreading the
    /// fingers 100 px reduces the size by 10.
    /// </summary>
    [SerializeField]
    private float zoomSpeedTouch = .1f;

    // last touch positions.
    private Vector2[] lastZoomPositions;
    
    // control to detect fast changes, to avoid weird zooms.
    private bool wasZoomingLastFrame;

    // handler to manage the camera.
    private AlbumCameraHandler handler;

    void Awake()
    {
        handler = Singleton<AlbumCameraHandler>.GetInstance();
    }


    void LateUpdate()
    {
        // no two fingers, just exit.
        if (Input.touchCount != 2)
        {
            // Resetting here makes the next two-finger frame only record positions, without
            // zooming.
            wasZoomingLastFrame = false;
            return;
        }

        // both finger positions.
        Vector2[] currentPositions= new Vector2[]
            {
                Input.GetTouch(0).position,
                Input.GetTouch(1).position
            };

        // to avoid fast movements in the middle, but only when
        // it's pinching, if no zoom then the zoom should have no problem
        // with a fast changing in the middle of the zoom
        if (!wasZoomingLastFrame)
        {
            // update just in the first second finger.
            lastZoomPositions = currentPositions;
            // The first two-finger frame only sets a baseline, so the gap between the fingers when
            // they land is not treated as a pinch.
            wasZoomingLastFrame = true;
        }
        else
        {
            // get the distance change between the latest pinch and this pinch
            // to detect direction with a negative or positive number.
            float currentPinchDistance = Vector2.Distance(
                currentPositions[0],
                currentPositions[1]
            );
            float lastPinchDistance = Vector2.Distance(
                lastZoomPositions[0],
                lastZoomPositions[1]
            );
            // Positive when the fingers spread. ZoomCamera subtracts it, so spreading lowers the
            // orthographic size (zooms in).
            float pinchDifference = currentPinchDistance - lastPinchDistance;

            ZoomCamera(pinchDifference, zoomSpeedTouch);

            // update last positions to continue with the next iteration.
            lastZoomPositions = currentPositions;
        }
    }

    // zoom, no animation.
    private void ZoomCamera( float offset, float speed )
    {
        if ( offset == 0 )
        {
            return;
        }

        float newZoom = handler.GetZoom() - (offset * speed);
        // clamp value between boundaries.
        newZoom = Mathf.Clamp(newZoom, handler.minZoom, handler.maxZoom);

        handler.SetZoom(newZoom);
    }

    /// <summary>
    /// Enables or disables behaviour, has no connection with AlbumDragUI.
    /// </summary>
    public void SetEnable(bool state)
    {
        // Switching the component off stops LateUpdate entirely.
        enabled = state;
    }

    public bool IsEnabled()
    {
        return enabled;
    }
}
