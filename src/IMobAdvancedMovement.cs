using UnityEngine;

/// <summary>
/// A staged movement driven by MobAdvancedMover. It is not an IMobMovement, so MobMover does not
/// add it a second time.
/// </summary>
public interface IMobAdvancedMovement
{
	MobAdvancedMover.Stage[] GetStages();

	Vector3 Path(float time);

	bool IsKilledHere(Vector3 position);
}
