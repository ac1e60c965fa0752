using UnityEngine;

/// <summary>
/// Told by the avatar movers when an avatar steps onto or off a floor of its Area.
/// </summary>
public interface IAreaPreciseActivable
{
	void OnActivation(GameObject activator);

	void OnDeactivation(GameObject activator);
}
