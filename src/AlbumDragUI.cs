using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Drag for camera movement in Y axis in one touch/mouse click.
/// </summary>
public class AlbumDragUI : MonoBehaviour, IAlbumCameraControl
{
    // Marks in the map.
    [SerializeField]
    private Vector3 firstLimit;
    /// <summary>
    /// Only the z values of the two limits are used. firstLimit.z is the bottom of the album and
    /// lastLimit.z the top.
    /// </summary>
    [SerializeField]
    private Vector3 lastLimit;

    // Scroll children to be manipulated.
    [SerializeField]
    private ScrollRect scrollRect;
    private RectTransform scrollRectTransf;
    private RectTransform rectTransf;

    // Handler to manage the cam movements.
    private AlbumCameraHandler handler;

    /// <summary>
    /// map values.
    /// </summary>
    private float botLimit {
        get
        {
            return firstLimit.z;
        }
    }
    private float topLimit {
        get
        {
            return lastLimit.z;
        }
    }

    /// <summary>
    /// Scroll units per world z unit. Limits of 0 and 100 with a multiplier of 10 give content 1000
    /// units tall.
    /// </summary>
    [Space]
    // Multiplier for camera movement in Y axis.
    // it allows artists to move the camera exactly how they want it in the map.
    [SerializeField]
    private float multiplier = 1f;
    
    // Can the mouse or touch drag the camera ?
    // This is independent of AlbumZoom.
    private bool enabledDrag = true;

    void Awake()
    {
        handler = Singleton<AlbumCameraHandler>.GetInstance();
        rectTransf = scrollRect.content;
        scrollRectTransf = scrollRect.GetComponent<RectTransform>();
    }

    /// <summary>
    /// Sizes and positions the content from the camera before the first drag.
    /// </summary>
    void Start()
    {
        UpdateScrollSize();
        UpdateScrollPosition();
    }

    // to avoid some weird bounce.
    private float delay = 0.2f;
    private float lastNoDragTime = -1;
    /// <summary>
    /// While the scroll is active, it drives the camera. While it is off (two or more touches, or
    /// drag disabled), the camera drives the scroll, so both agree when dragging resumes.
    /// </summary>
    void LateUpdate()
    {
        // two touches or more, no drag.
        scrollRect.enabled = Input.touchCount < 2 && enabledDrag;

        // there is less than two touches and dragging is enabled
        if (scrollRect.enabled == true)
        {
            // adapt the size of the scroll to the zoom.
            scrollRectTransf.localScale = Vector3.one / handler.GetZoomedDragSpeedMult();
            // avoid bounce state (sometimes the movement had some bouncings),
            // due to some sync missing lines.
            if (Time.time - lastNoDragTime > delay)
            {
                // calculate the current position in the map from the scroll.
                float newZ = botLimit - ((rectTransf.anchoredPosition.y) / multiplier);
                // update the camera position
                handler.ForceZ(newZ);
            }
        }
        else
        {
            // Keeps lastNoDragTime current, so the camera ignores the scroll for delay seconds
            // after dragging is re-enabled.
            UpdateScrollSize();
            UpdateScrollPosition();
            // to avoid jumps since enabling from no dragging.
            lastNoDragTime = Time.time;
        }
    }

    /// <summary>
    /// Moves the scroll positon.
    /// </summary>
    private void UpdateScrollPosition()
    {
        Vector2 anchoredPosition = rectTransf.anchoredPosition;
        // Inverse of the mapping in LateUpdate. With bottom 0 and multiplier 10, camera z 5 gives
        // y -50, and y -50 reads back as z 5.
        anchoredPosition.y = (handler.GetZ() - botLimit) * -multiplier;
        rectTransf.anchoredPosition = anchoredPosition;
    }
    /// <summary>
    /// Sets the size od the scroll.
    /// </summary>
    private void UpdateScrollSize()
    {
        Vector3 sizeDelta = rectTransf.sizeDelta;
        sizeDelta.y = (topLimit - botLimit) * multiplier;
        rectTransf.sizeDelta = sizeDelta;
    }

    /// <summary>
    /// Sets the enableDrag as the state.
    /// </summary>
    public void SetEnable(bool state)
    {
        enabledDrag = state;
    }
    /// <summary>
    /// (current enable drag)
    /// </summary>
    /// <returns>the current enableDrag</returns>
    public bool IsEnabled()
    {
        return enabledDrag;
    }
}
