/*
 * When an object on the "Avatars" layer enters this trigger, this object's IKillable is killed and
 * the avatar is pushed with a set direction and speed. Nothing happens while rewinding.
 */
using UnityEngine;

public class KillableOnCollision : MonoBehaviour
{
    /// <summary>
    /// The layer lookup is cached in static fields and done only by the first instance to wake.
    /// </summary>
    private static bool layerInitialized;
    private static int avatarsLayer = -1;

    [SerializeField]
    private Vector3 bounceDirection;
    [SerializeField]
    private float bounceSpeed;

    private void Awake()
    {
        if (!layerInitialized)
        {
            avatarsLayer = LayerMask.NameToLayer("Avatars");
            layerInitialized = true;
        }
    }

    private void OnTriggerEnter(Collider collider)
    {
        if (Rewinder.isRewinding)
            return;

        IKillable killable;
        if ((killable = GetComponent<IKillable>()) != null && collider.gameObject.layer == avatarsLayer)
        {
            killable.Kill(true);
            // Expects every object on the avatars layer to carry an Avatar component.
            collider.GetComponent<Avatar>().ForceMove(bounceDirection, bounceSpeed);
        }
    }
}
