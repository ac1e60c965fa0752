/*
 * Opens a fixed social-media page in the system browser when invoked.
 */
using UnityEngine;

public class FacebookLike : MonoBehaviour
{
    public void OnFacebookLikeButton()
    {
        Application.OpenURL("https://www.facebook.com/examplestudio");
    }
}
