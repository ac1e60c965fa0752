using UnityEngine;

/// <summary>
/// A floor that redirects moves onto it: returns the offset to add to a move from origin to
/// destination, or zero.
/// </summary>
public interface IFloorRedirector
{
	Vector3 GetRedirection(Vector3 origin, Vector3 destination);
}
