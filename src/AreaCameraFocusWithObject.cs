/*
 * Focuses the camera on this Area while the player is inside it: entry shows the optional object
 * and makes the camera follow the area, exit hides it and hands the camera back to the avatars.
 */
using UnityEngine;

[RequireComponent( typeof( Area ) )]
public class AreaCameraFocusWithObject : MonoBehaviour, IAreaActivable
{
    [SerializeField]
    private GameObject activableObject;

    private CameraManager cameraManager;
    private Area area;

    void Start()
    {
        cameraManager = CameraManager.GetInstance();
        area = GetComponent<Area>();
    }

    public void OnPlayerActivation( GameObject activator, bool firstTime )
    {
        if ( activableObject )
        {
            activableObject.SetActive(true);
        }
        cameraManager.FollowArea(area);
    }

    public void OnPlayerDeactivation( GameObject activator, bool firstTime )
    {
        if ( activableObject )
        {
            activableObject.SetActive(false);
        }
        // The camera is returned only if this area is still the one followed, so leaving an older
        // area does not undo a newer area's focus.
        if ( area == cameraManager.GetLastFollowedArea() )
        {
            cameraManager.FollowAvatars();
        }
    }

    public void OnActivation( GameObject activator, bool firstTime ) { }

    public void OnDeactivation( GameObject activator, bool firstTime ) { }
}
