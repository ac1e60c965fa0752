/*
 * While running in the editor with Mute set, calls AkSoundEngine.Suspend(false) every frame.
 */
using UnityEngine;

public class MuteInEditor : MonoBehaviour
{
    public bool Mute = true;

    void Update()
    {
        if (Application.isEditor && Mute)
        {
            AkSoundEngine.Suspend(false);
        }
    }
}
