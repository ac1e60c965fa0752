/*
 * Opens the achievements screen from the game services, or starts sign-in instead when the player
 * is not signed in.
 */
using UnityEngine;

using TaldeDex;

public class OpenAchievements : MonoBehaviour
{
    public void Open()
    {
        IGameServices gs = Services.GetInstance().GetGameServices();
        
        if (!gs.IsSignedIn())
        {
            gs.SignIn();
        }
        else
        {
            gs.ShowAchievements();
        }
    }
}
