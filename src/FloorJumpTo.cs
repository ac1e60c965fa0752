/*
 * Redirects a move whose ground-plane direction matches direction, returning an offset from the
 * destination to this object's position plus jumpTo; any other move gets a zero vector.
 */
using UnityEngine;

[RequireComponent(typeof(Floor))]
public class FloorJumpTo : MonoBehaviour, IFloorRedirector
{
	public Vector2 jumpTo;
    public Vector2 direction;

	public Vector3 GetRedirection(Vector3 origin, Vector3 destination)
	{
		Vector3 normalized = ( destination - origin ).normalized;
		Vector2 redirection = new Vector2( normalized.x, normalized.z );

        if (redirection == direction)
        {
            return (this.transform.position - destination) + new Vector3(jumpTo.x, 0, jumpTo.y);
        }

        return Vector3.zero;
	}

}
