using UnityEngine;

/// <summary>
/// Changes each object a SpawnerDummy spawns.
/// </summary>
public interface ISpawnerDummyModifier
{
	void ApplyModification(GameObject spawned);
}
