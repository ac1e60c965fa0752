/*
 * When a player-controlled avatar enters this area, tells the assigned BossHandler to enable its
 * followables; the other activation hooks do nothing.
 */
using UnityEngine;

public class ActivateBossFollowables : MonoBehaviour, IAreaActivable
{
    [HideInInspector]
    public BossHandler bossHandler;

    public void OnPlayerActivation(GameObject activator, bool firstTime)
    {
        bossHandler.SetActiveFollowables(true);
    }

    public void OnActivation(GameObject activator, bool firstTime) { }
    public void OnDeactivation(GameObject activator, bool firstTime) { }
    public void OnPlayerDeactivation(GameObject activator, bool firstTime) { }
}
