using UnityEngine;

/// <summary>
/// Told by its Area when any collider, or the player-controlled avatar, enters or leaves it.
/// firstTime is true on the first activation.
/// </summary>
public interface IAreaActivable
{
	void OnActivation(GameObject activator, bool firstTime);

	void OnDeactivation(GameObject activator, bool firstTime);

	void OnPlayerActivation(GameObject activator, bool firstTime);

	void OnPlayerDeactivation(GameObject activator, bool firstTime);
}
