/*
 * Holds per-tile redirections for its Floor and returns the destination of the first entry whose
 * tile coordinate and direction both match a move.
 */
using UnityEngine;

[RequireComponent(typeof(Floor))]
public class FloorRedirector : MonoBehaviour, IFloorRedirector {

    [System.Serializable]
    public struct Redirection
    {
		public Vector2 tileCoordinate;
        public Vector2 direction;
        public Vector2 destination;
	}

    public Redirection[] redirections;



	Floor floor;

	[SerializeField]
	bool snap = true;

	void Awake()
	{
		floor = GetComponent<Floor>();
	}

	void Start()
	{
        // Directions are normalized once so they can be compared with the normalized move
        // direction in GetRedirection.
        for( int i = 0; i < redirections.Length; i++ )
		{
            redirections[i].direction.Normalize();
		}
	}

	public Vector3 GetRedirection(Vector3 origin, Vector3 destination)
	{
        // The tile is found from the destination's offset to the floor's position, and only the x
        // and z parts of the move direction are compared.
        Vector2 tileCoord = floor.GetTileCoord(destination - floor.transform.position);
        Vector3 normalized = (destination - origin).normalized;
		Vector2 redirection = new Vector2(normalized.x, normalized.z);

        for( int i = 0; i < redirections.Length; i++)
        {
            if ((redirections[i].tileCoordinate == tileCoord) && (redirections[i].direction == redirection))
            {
                return new Vector3(redirections[i].destination.x, 0, redirections[i].destination.y);
            }
        }

		// When nothing matches, no redirection is returned.
		return Vector3.zero;
	}
}
