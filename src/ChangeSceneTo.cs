/*
 * Loads scenes by name through Loading.LoadScene; the album variant first sends an analytics
 * event, then loads the scene named by albumName.
 */
using UnityEngine;
using TaldeDex;

public class ChangeSceneTo : MonoBehaviour
{
    public void ChangeScene(string goTo)
    {
        Loading.LoadScene(goTo);
    }
    static string albumName = "album";

    public void ChangeSceneToAlbum()
    {
        Services.GetInstance().GetAnalytics().SendEvent("Album", "AlbumClicked", "AlbumClicked");
        Loading.LoadScene(albumName);
    }
}
