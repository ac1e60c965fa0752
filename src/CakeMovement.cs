/*
 * Moves a mob along a fixed path: a straight run toward negative z, a quarter turn toward positive
 * x, then a repeating loop of straight runs and half turns that snakes sideways while advancing
 * along negative z. Start builds eight reference points, each pairing a time with a position
 * offset from the previous point. Path picks the segment whose time range holds t and moves from
 * that segment's start. Times past the last point wrap back by whole loop periods, adding the
 * loop's displacement for each one.
 */
using System.Collections.Generic;
using UnityEngine;

public class CakeMovement : MonoBehaviour, IMobMovement
{
    [SerializeField]
    float speed;

    [SerializeField]
    float firstSegmentLength;

    [SerializeField]
    float straightSegmentLength;
    [SerializeField]
    float turnRadius;

    /// <summary>
    /// Keys are ascending times and values are the positions at those times; Path's segment tests
    /// rely on this order.
    /// </summary>
    KeyValuePair<float, Vector3>[] pathRefPoints;

    float straightTime;
    float turnLength;
    float turnTime;

    /// <summary>
    /// Time and displacement of one loop, measured between points 3 and 7.
    /// </summary>
    float period;
    Vector3 periodOffset;

    void Start()
    {
        CalculatePathRefPoints();
    }

    void CalculatePathRefPoints()
    {
        straightTime = straightSegmentLength / speed;
        // Full circle circumference; each quarter or half turn uses the matching fraction of it
        // and of turnTime.
        turnLength = 2 * turnRadius * Mathf.PI;
        turnTime = turnLength / speed;

        pathRefPoints = new KeyValuePair<float, Vector3>[8];

        pathRefPoints[0] = new KeyValuePair<float, Vector3>(0, Vector3.zero);
        pathRefPoints[1] = new KeyValuePair<float, Vector3>(
            pathRefPoints[0].Key + firstSegmentLength / speed,
            pathRefPoints[0].Value + new Vector3(0, 0, -firstSegmentLength)
            );
        pathRefPoints[2] = new KeyValuePair<float, Vector3>(
            pathRefPoints[1].Key + turnTime / 4,
            pathRefPoints[1].Value + new Vector3(turnRadius, 0, -turnRadius)
            );
        pathRefPoints[3] = new KeyValuePair<float, Vector3>(
            pathRefPoints[2].Key + straightTime / 2,
            pathRefPoints[2].Value + new Vector3(straightSegmentLength / 2, 0, 0)
            );
        pathRefPoints[4] = new KeyValuePair<float, Vector3>(
            pathRefPoints[3].Key + turnTime / 2,
            pathRefPoints[3].Value + new Vector3(0, 0, -2 * turnRadius)
            );
        pathRefPoints[5] = new KeyValuePair<float, Vector3>(
            pathRefPoints[4].Key + straightTime,
            pathRefPoints[4].Value + new Vector3(-straightSegmentLength, 0, 0)
            );
        pathRefPoints[6] = new KeyValuePair<float, Vector3>(
            pathRefPoints[5].Key + turnTime / 2,
            pathRefPoints[5].Value + new Vector3(0, 0, -2 * turnRadius)
            );
        pathRefPoints[7] = new KeyValuePair<float, Vector3>(
            pathRefPoints[6].Key + straightTime,
            pathRefPoints[6].Value + new Vector3(straightSegmentLength, 0, 0)
            );

        // With speed 1, firstSegmentLength 2, straightSegmentLength 4 and turnRadius 1, point 3 is
        // at (3,0,-3) and point 7 at (3,0,-7). Each loop then takes 8 plus 2π seconds and moves 4
        // units along negative z with no net x.
        period = pathRefPoints[7].Key - pathRefPoints[3].Key;
        periodOffset = pathRefPoints[7].Value - pathRefPoints[3].Value;
    }

    public Vector3 Path(float t)
    {
        if (t < pathRefPoints[1].Key)
            return new Vector3(0, 0, -speed * t) + pathRefPoints[0].Value;

        if (t < pathRefPoints[2].Key)
        {
            t -= pathRefPoints[1].Key;
            // w is the angle swept at constant speed and reaches π/2 at the end of the quarter
            // turn, so the arc ends exactly at point 2.
            float w = (t * 2 * Mathf.PI) / turnTime;
            return new Vector3(turnRadius * (1 - Mathf.Cos(w)), 0, -turnRadius * Mathf.Sin(w)) + pathRefPoints[1].Value;
        }

        if (t < pathRefPoints[3].Key)
        {
            t -= pathRefPoints[2].Key;
            return new Vector3(speed * t, 0, 0) + pathRefPoints[2].Value;
        }

        if (t < pathRefPoints[4].Key)
        {
            t -= pathRefPoints[3].Key;
            // Half turns sweep w from 0 to π, ending 2*turnRadius further along negative z with x
            // back where the turn began.
            float w = (t * 2 * Mathf.PI) / turnTime;
            return new Vector3(turnRadius * Mathf.Sin(w), 0, -turnRadius * (1 - Mathf.Cos(w))) + pathRefPoints[3].Value;
        }

        if (t < pathRefPoints[5].Key)
        {
            t -= pathRefPoints[4].Key;
            return new Vector3(-speed * t, 0, 0) + pathRefPoints[4].Value;
        }

        if (t < pathRefPoints[6].Key)
        {
            t -= pathRefPoints[5].Key;
            float w = (t * 2 * Mathf.PI) / turnTime;
            return new Vector3(-turnRadius * Mathf.Sin(w), 0, -turnRadius * (1 - Mathf.Cos(w))) + pathRefPoints[5].Value;
        }

        if (t < pathRefPoints[7].Key)
        {
            t -= pathRefPoints[6].Key;
            return new Vector3(speed * t, 0, 0) + pathRefPoints[6].Value;
        }

        Vector3 offset = Vector3.zero;

        // Subtracting whole periods leaves t between the times of points 3 and 7, so the recursive
        // call resolves within the looping segments.
        while (t >= pathRefPoints[7].Key)
        {
            t -= period;
            offset += periodOffset;
        }

        return Path(t) + offset;
    }

    public bool IsKilledHere(Vector3 position)
    {
        return position.z < 0;
    }
}
