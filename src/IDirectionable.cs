using UnityEngine;

/// <summary>
/// A shot that can be given its direction of travel.
/// </summary>
public interface IDirectionable
{
	void SetDirection(Vector3 direction);
}
