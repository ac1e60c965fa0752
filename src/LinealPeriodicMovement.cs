/*
 * Moves a mob back and forth along a normalized direction. It waits stillTime, moves moveDistance
 * over moveTime, waits stillTime again, then returns over moveTime.
 */
using UnityEngine;

public class LinealPeriodicMovement : MonoBehaviour, IMobMovement
{
    [SerializeField] float moveDistance;
    [SerializeField] float moveTime;
    [SerializeField] float stillTime;
    [SerializeField] Vector3 direction;

    float movingTime;
    float waitingTime;
    float totalTime;

    float distance;

    void Start()
    {
        direction.Normalize();
        totalTime = (moveTime + stillTime) * 2f;
        // movingTime and waitingTime are fractions of the full period. With moveTime 1 and
        // stillTime 1, the period is 4 and both fractions are 0.25, so time 1.5 (fraction 0.375)
        // gives half of moveDistance.
        movingTime = moveTime / totalTime;
        waitingTime = stillTime / totalTime;
    }

    public Vector3 Path(float time)
    {
        float partialTime = time/totalTime - Mathf.Floor(time/totalTime);
        float distance = 0f;

        if (partialTime < 0.5f)
        {
            if (partialTime < waitingTime)
            {
                distance = 0f;
            }
            else
            {
                distance = moveDistance * (partialTime - waitingTime) / movingTime;
            }
        }
        else
        {
            // The second half mirrors the first: the mob holds at moveDistance, then moves back to
            // zero.
            partialTime -= 0.5f;
            if (partialTime < waitingTime)
            {
                distance = moveDistance;
            }
            else
            {
                distance = moveDistance * (1f - ((partialTime - waitingTime)/movingTime));
            }
        }

        return direction * distance;
    }

    public bool IsKilledHere(Vector3 position)
    {
        return position.z < 0f;
    }
}
