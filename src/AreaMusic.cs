/*
 * Asks the shared BackgroundMusic to play its clip the first time the player enters the area; the
 * other callbacks do nothing.
 */
using UnityEngine;

public class AreaMusic : MonoBehaviour, IAreaActivable {

    [SerializeField] private AudioClip music;

    private BackgroundMusic bgm;

    // Use this for initialization
    void Start () {
        // Cached in Start, so a player activation that arrives before Start has run finds it
        // unset.
        bgm = Singleton<BackgroundMusic>.GetInstance();
    }

    public void OnPlayerActivation(GameObject activator, bool firstTime)
    {
        if (!firstTime)
        {
            return;
        }
        bgm.Play(music);
    }

    public void OnActivation(GameObject activator, bool firstTime) {
    }

    public void OnDeactivation(GameObject activator, bool firstTime) {
    }

    public void OnPlayerDeactivation(GameObject activator, bool firstTime) {
    }
}
