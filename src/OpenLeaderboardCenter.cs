/*
 * Leaderboard button: when not signed in it only starts sign-in, so the board shows on a later
 * press.
 */
using TaldeDex;
using UnityEngine;

public class OpenLeaderboardCenter : MonoBehaviour
{
    public void Open()
    {
        IGameServices gameServices = Services.GetInstance().GetGameServices();
        if (!gameServices.IsSignedIn())
        {
            gameServices.SignIn();
        }
        else
        {
            gameServices.ShowLeaderboard();
        }
    }
}
