/*
 * Area hook whose Start and whose four IAreaActivable callbacks are all empty, so activating or
 * deactivating its area, by the player or anyone else, changes nothing.
 */
using UnityEngine;

public class AreaLowpass : MonoBehaviour, IAreaActivable
{
    private BackgroundMusic bgm;

    // Use this for initialization
    private void Start()
    {

    }

    public void OnPlayerActivation(GameObject activator, bool firstTime)
    {
    }

    public void OnPlayerDeactivation(GameObject activator, bool firstTime)
    {
    }

    public void OnActivation(GameObject activator, bool firstTime)
    {
    }

    public void OnDeactivation(GameObject activator, bool firstTime)
    {
    }

}
