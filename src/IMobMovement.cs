using UnityEngine;

/// <summary>
/// A mob movement: the offset of the mob at a time of its life, and whether a position kills it.
/// MobMover sums every IMobMovement on the mob.
/// </summary>
public interface IMobMovement
{
	Vector3 Path(float time);

	bool IsKilledHere(Vector3 position);
}
