/*
 * Opens the community invite link in the system browser.
 */
using UnityEngine;

public class DiscordBtn : MonoBehaviour
{
    public void OnDiscordButton()
    {
        Application.OpenURL("https://discordapp.com/invite/example-community");
    }
}
