/*
 * Turns a placed marker into an extra redirection entry on the first FloorRedirector in its
 * enclosing Area, then removes itself.
 */
using System;

using UnityEngine;

using Object = UnityEngine.Object;

public class FloorRedirectorSetter : MonoBehaviour
{
    [SerializeField]
    private Vector2 displacement;

    [SerializeField]
    private Vector2 direction;

    [SerializeField]
    private Vector2 destination;

    private void Awake()
    {
        FloorRedirector redirector = GetComponentInParent<Area>().GetComponentInChildren<FloorRedirector>();

        if( !redirector )
        {
            return;
        }

        // The entry's tile is the marker's own tile on the redirector's floor, shifted by
        // displacement.
        Vector2 tileCoord = redirector.GetComponent<Floor>().GetTileCoord(transform.position - redirector.transform.position);

        // Resizing allocates a longer array, so the new entry is appended after any entries
        // already present.
        Array.Resize<FloorRedirector.Redirection>(ref redirector.redirections, redirector.redirections.Length + 1);

        redirector.redirections[ redirector.redirections.Length - 1 ].destination = destination;
        redirector.redirections[ redirector.redirections.Length - 1 ].direction = direction;
        redirector.redirections[ redirector.redirections.Length - 1 ].tileCoordinate = displacement + tileCoord;

        Destroy( this );
    } 
}
