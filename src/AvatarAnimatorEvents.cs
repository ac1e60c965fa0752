using UnityEngine;

/// <summary>
/// Marks the avatar's sprite child, whose animator sends the animation events; its SpriteRenderer
/// is the one hidden while teleporting.
/// </summary>
public class AvatarAnimatorEvents : MonoBehaviour
{
}
