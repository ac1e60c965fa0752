/*
 * Forwards every area activation and deactivation event, for the player or anyone else, to all
 * IAreaActivable components on a destination GameObject, passing the activator and firstTime flag
 * on unchanged.
 */
using UnityEngine;

[RequireComponent(typeof(Area))]
public class ActivationRedirection : MonoBehaviour, IAreaActivable
{
    public GameObject destination;

    public void Start()
    {
        // Removes only this component, not its GameObject, when no destination is set; the
        // forwarding methods below use destination without a null check.
        if (destination == null)
        {
            Destroy(this);
        }
    }

    public void OnActivation(GameObject activator, bool firstTime)
	{
        // GetComponents runs on every event, so components added to or removed from the
        // destination later are picked up.
        foreach(IAreaActivable activable in destination.GetComponents<IAreaActivable>())
        {
            activable.OnActivation(activator, firstTime);
        }
    }

	public void OnDeactivation(GameObject activator, bool firstTime)
	{
		foreach(IAreaActivable activable in destination.GetComponents<IAreaActivable>())
		{
			activable.OnDeactivation(activator, firstTime);
		}
	}

    public void OnPlayerActivation(GameObject activator, bool firstTime)
    {
        foreach (IAreaActivable activable in destination.GetComponents<IAreaActivable>())
        {
            activable.OnPlayerActivation(activator, firstTime);
        }
    }

    public void OnPlayerDeactivation(GameObject activator, bool firstTime)
    {  
        foreach (IAreaActivable activable in destination.GetComponents<IAreaActivable>())
        {
            activable.OnPlayerDeactivation(activator, firstTime);
        }
    }
}
