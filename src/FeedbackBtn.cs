/*
 * Opens a fixed feedback web page in the system browser when invoked.
 */
using UnityEngine;

public class FeedbackBtn : MonoBehaviour
{
    public void GoToFeedbackWeb()
    {
        Application.OpenURL("http://www.studio.example/feedback/");
    }
}
