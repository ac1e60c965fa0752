/*
 * Turns taps on the album into clicks on ClickableForDescription objects and forwards drag events
 * to a ScrollRect. OnPointerDown records where the press began. OnPointerClick ignores the click
 * when the AlbumDragUI on this object has dragging off, or when the pointer moved more than
 * maxTouchDelta; otherwise it raycasts through the album camera to find the target.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

/// <summary>
/// This class detects the click on descriptions for stickers and
/// just delegates the event to the corresponding object.
/// </summary>
public class DescriptionsInputHandler : Singleton<DescriptionsInputHandler>, IPointerClickHandler, IPointerDownHandler
{
    [SerializeField]
    private ScrollRect scrollRectangle;

    private AlbumDragUI albumDrag;

    [SerializeField]
    private float maxTouchDelta = 0.5f; // measured in inches

    private Vector2 lastTouchDownPosition;

    protected override void Awake()
    {
        base.Awake();
        albumDrag = GetComponent<AlbumDragUI>();
    }

    public void OnPointerDown(PointerEventData eventData)
    {
        // Dividing by Screen.dpi turns pixels into inches, so maxTouchDelta is the same physical
        // distance on any screen; for example, 160 pixels at 320 dpi is 0.5 inches.
        lastTouchDownPosition = eventData.position / Screen.dpi;
    }

    /// <summary>
    /// Checks if the the click pointed to any object with 
    /// ClickableForDescription.
    /// </summary>
    public void OnPointerClick(PointerEventData eventData)
    {
        // the drag is disabled, ignore the click.
        if (albumDrag != null && albumDrag.IsEnabled() == false)
        {
            return;
        }

        // A press and release more than maxTouchDelta inches apart counts as a drag, not a tap.
        if (Vector2.Distance(eventData.position / Screen.dpi, lastTouchDownPosition) > maxTouchDelta)
        {
            return;
        }

        ClickableForDescription clickable = GetClickableForDescription(eventData);
        if (clickable != null)
        {
            clickable.OnPointerClick(eventData);
        }
    }

    /// <summary>
    /// Returns the ClickableForDescription if any
    /// </summary>
    public ClickableForDescription GetClickableForDescription(PointerEventData eventData)
    {
        var camera = Singleton<AlbumCamera>.GetInstance();
        Vector3 screenPos = camera.localCamera.ScreenToViewportPoint((Vector3) eventData.position);
        // The ray starts from the viewport point moved 30 units back in z and is cast toward the
        // touched point, so the first collider along that line decides the result. A hit collider
        // without the component yields null.
        Vector3 worldStartPos = camera.CalculateViewportToWorld(screenPos - Vector3.forward * 30);
        Vector3 worldPos = camera.CalculateViewportToWorld(screenPos);


        RaycastHit hit = new RaycastHit();

        if (Physics.Raycast(worldStartPos, worldPos - worldStartPos, out hit))
        {
            return hit.collider.gameObject.GetComponent<ClickableForDescription>();
        }
        return null;
    }

    public void FowardOnBeginDragEvent(PointerEventData eventData)
    {
        scrollRectangle.OnBeginDrag(eventData);
    }

    public void ForwardOnInitializePotentialDragEvent(PointerEventData eventData)
    {
        scrollRectangle.OnInitializePotentialDrag(eventData);
    }

    public void ForwardOnDragEvent(PointerEventData eventData)
    {
        scrollRectangle.OnDrag(eventData);
    }

    public void ForwardOnEndDragEvent(PointerEventData eventData)
    {
        scrollRectangle.OnEndDrag(eventData);
    }
}
