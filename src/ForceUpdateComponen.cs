using UnityEngine;

/// <summary>
/// Utility to force render
/// </summary>
public class ForceUpdateComponen : MonoBehaviour {
	[SerializeField]
    private Behaviour behaviour;

//just for debugging purposes!
void Update () 
	{
	    // Turning the behaviour off and on once forces a refresh; the component then disables
	    // itself, so this runs a single frame each time it is enabled.
	    if (enabled && behaviour != null && behaviour.enabled) 
	    {
	        behaviour.enabled = false;
	        behaviour.enabled = true;
	    }
		enabled = false;
	}
}
