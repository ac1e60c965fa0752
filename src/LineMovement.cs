/*
 * Moves a mob in a straight line at moveSpeed units per second along the normalized direction.
 */
using UnityEngine;

public class LineMovement : MonoBehaviour, IMobMovement
{
    public float moveSpeed;
    public Vector3 direction;
    public float xLimit;
    public bool useZLimint = true;

    private float minXLimit;
    private float maxXLimit;

    // Use this for initialization
    protected void Start()
    {
        minXLimit = (xLimit <= 0) ? Mathf.NegativeInfinity : -xLimit;
        maxXLimit = (xLimit <= 0) ? Mathf.Infinity : xLimit;

        direction.Normalize();
    }

    public virtual Vector3 Path(float time)
    {
        float distance = time * moveSpeed;
        return direction * distance;
    }

    public bool IsKilledHere(Vector3 position)
    {
        // && binds before ||, so the x bounds apply even when useZLimint is false. An xLimit at or
        // below zero disables the x bounds.
        return useZLimint && position.z < 0f || position.x < minXLimit || position.x > maxXLimit;
    }
}
