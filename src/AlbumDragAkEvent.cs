/*
 * Plays a fixed Wwise UI sound on this GameObject each time a drag on it ends, with no range
 * check.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class AlbumDragAkEvent : MonoBehaviour, IEndDragHandler
{
    const string END_DRAG_AK_EVENT = "ui_album_drag_end";

    public void OnEndDrag(PointerEventData eventData)
    {
        WwiseEventManager.SendSFXEvent(END_DRAG_AK_EVENT, gameObject, false);
    }
}
