/*
 * Moves a minion that first slides straight toward negative z and then hops along a snake pattern.
 * Start derives the cycle sizes from the serialized step counts. Path measures hop distance with
 * Distance, splits it into whole cycles plus a remainder, and lays out each cycle as a horizontal
 * run followed by a vertical run, flipping the horizontal direction on alternate cycles. The
 * appear slide is then added as a z offset.
 */
using UnityEngine;

public class BearMinionMovement : MonoBehaviour, IMobMovement
{
    [SerializeField]
    private float appearTime;
    [SerializeField]
    private float appearSpeed;

    [SerializeField]
    private float jumpTime;
    [SerializeField]
    private float jumpDistance;
    [SerializeField]
    private float stillTime;

    [SerializeField]
    private int horizontalSteps;
    [SerializeField]
    private int verticalSteps;
    [SerializeField]
    private bool firstLeft;

    /// <summary>
    /// Length of one hop plus the pause after it.
    /// </summary>
    private float cicleTime;
    private float horizontalDistance;
    private float verticalDistance;
    private float cicleDistance;
    /// <summary>
    /// Written only while time is within the appear phase; later calls reuse the last value stored
    /// there as the slide offset.
    /// </summary>
    private float linearDistance;

    void Start()
    {
        cicleTime = jumpTime + stillTime;
        horizontalDistance = horizontalSteps * jumpDistance;
        verticalDistance = verticalSteps * jumpDistance;
        cicleDistance = horizontalDistance + verticalDistance;
    }

    public Vector3 Path(float time)
    {
        if (time <= appearTime)
        {
            linearDistance = time * appearSpeed;
            return new Vector3(0, 0, -1) * linearDistance;
        }

        float distance = Distance(time - appearTime);

        // Remainder of distance within the current cycle. The next line recovers the whole cycle
        // count, rounded because the subtraction leaves a value that is only approximately whole.
        float distanceInCicle = distance - Mathf.Floor(distance / cicleDistance) * cicleDistance;
        int cicles = Mathf.RoundToInt((distance - distanceInCicle) / cicleDistance);

        // Odd cycles start on the far side of the horizontal run and even ones at x zero; z grows
        // by one vertical run per cycle.
        float x = (cicles % 2) * horizontalDistance * (firstLeft ? -1 : 1);
        float z = cicles * verticalDistance;

        float posInX = x;
        float posInZ = z;

        // Within a cycle the horizontal run comes first, then the remaining distance is spent
        // along z. The horizontal direction alternates with cycle parity, and firstLeft flips it.
        if (distanceInCicle > horizontalDistance)
        {
            posInX += horizontalDistance * ((cicles % 2 == 0) ? 1 : -1) * (firstLeft ? -1 : 1);
            posInZ += distanceInCicle - horizontalDistance;
        }
        else
        {
            posInX += distanceInCicle * ((cicles % 2 == 0) ? 1 : -1) * (firstLeft ? -1 : 1);
        }

        return new Vector3(posInX, 0, -posInZ - linearDistance);
    }

    /// <summary>
    /// Turns time into hop distance. It adds a full jumpDistance for each completed hop-and-pause
    /// cycle, a linear share of jumpDistance during the current hop, and the full amount once the
    /// minion is only pausing. For jumpTime 0.5, stillTime 0.5, jumpDistance 2 and time 1.25, that
    /// is 2 plus 1, giving 3.
    /// </summary>
    private float Distance(float time)
    {

        float cicles = time - Mathf.Floor(time / cicleTime) * cicleTime;
        float linearDistance = jumpDistance * (time - cicles) / cicleTime;
        float nonLinerDistance = jumpDistance * ((cicles > jumpTime) ? 1 : 1 - (jumpTime - cicles) / jumpTime);

        return linearDistance + nonLinerDistance;
    }

    public bool IsKilledHere(Vector3 position)
    {
        return position.z < 0;
    }
}
