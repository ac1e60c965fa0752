/*
 * Raises the child spikes when the area's player-deactivation callback fires; the other area
 * callbacks do nothing.
 */
using UnityEngine;

public class SpikesActivator : MonoBehaviour, IAreaActivable {
	public void OnPlayerDeactivation(GameObject activator, bool firstTime){
		// Nothing happens when there is no Spikes child.
		Spikes spikes = GetComponentInChildren<Spikes>();
		if(spikes != null)
			spikes.ActivateSpikes();
	}

	public void OnActivation(GameObject activator, bool firstTime){

	}


	public void OnDeactivation(GameObject activator, bool firstTime){

	}

	public void OnPlayerActivation(GameObject activator, bool firstTime){

	}
}
