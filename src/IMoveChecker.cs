using UnityEngine;

/// <summary>
/// Validates an avatar move: returns the part of translation from origin that can be done.
/// </summary>
public interface IMoveChecker
{
	Vector3 ValidMove(Vector3 origin, Vector3 translation);
}
