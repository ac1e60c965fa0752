/*
 * Lights down every TileLight under this object when the player starts falling, unsubscribing when
 * destroyed.
 */
using UnityEngine;

public class TurnTilesOffOnPlayerDeath : MonoBehaviour {

	void Start () {
		EventDispatcher.onPlayerStartsFalling += OnPlayerDeath;
	}

	void OnPlayerDeath() {
		TileLight[] comp = this.GetComponentsInChildren<TileLight> ();

		foreach (TileLight light in comp) {
			light.LightDown ();
		}
	}

	void OnDestroy () {
		EventDispatcher.onPlayerStartsFalling -= OnPlayerDeath;
	}

}
