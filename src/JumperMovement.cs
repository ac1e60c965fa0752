/*
 * Moves a mob in discrete jumps along a zigzag staircase. Each cycle makes horizontalSteps jumps
 * sideways, then verticalSteps jumps toward negative z. The sideways direction flips every cycle,
 * and firstLeft sends the first cycle toward negative x. Distance converts time into distance
 * travelled, and Path folds that distance into a cycle number and a position.
 */
using UnityEngine;

public class JumperMovement : MonoBehaviour, IMobMovement
{
    [SerializeField] float jumpTime;
    [SerializeField] float jumpDistance;
    [SerializeField] float stillTime;
    [SerializeField] int horizontalSteps;
    [SerializeField] int verticalSteps;
    [SerializeField] bool firstLeft;

    float cicleTime;
    float horizontalDistance;
    float verticalDistance;
    float cicleDistance;

    void Start()
    {
        cicleTime = jumpTime + stillTime;
        horizontalDistance = horizontalSteps * jumpDistance;
        verticalDistance = verticalSteps * jumpDistance;
        cicleDistance = horizontalDistance + verticalDistance;
    }

    public Vector3 Path(float time)
    {
        float distance = Distance(time);
        // Example with jumpDistance 1, horizontalSteps 2 and verticalSteps 1, so cicleDistance is
        // 3. A distance of 4.5 gives remainDistance 1.5 and cicle 1. x starts at 2 and moves back
        // 1.5 to 0.5, y is 1, and Path returns (0.5, 0, -1).
        float remainDistance = distance - Mathf.Floor(distance / cicleDistance) * cicleDistance;
        int cicle = Mathf.RoundToInt((distance - remainDistance) / cicleDistance);

        float horizontalCicle = (cicle % 2) * horizontalDistance * (firstLeft ? -1f : 1f);
        float verticalCicle = cicle * verticalDistance;

        float positionX = horizontalCicle;
        float positionY = verticalCicle;
        if (remainDistance > horizontalDistance)
        {
            positionX += horizontalDistance * (cicle % 2 == 0 ? 1f : -1f) * (firstLeft ? -1f : 1f);
            positionY +=  remainDistance - horizontalDistance;
        }
        else
        {
            positionX += remainDistance * (cicle % 2 == 0 ? 1f : -1f) * (firstLeft ? -1f : 1f);
        }

        return new Vector3(positionX, 0f, -positionY);
    }

    float Distance(float time)
    {
        float remainTime = time - Mathf.Floor(time / cicleTime) * cicleTime;
        float traveledDistance = jumpDistance * (time - remainTime) / cicleTime;
        // Each jump takes the first jumpTime of its cycle and grows linearly, covering remainTime
        // / jumpTime of a jump. During stillTime the full jump distance is held.
        float remainDistance = jumpDistance * (remainTime > jumpTime ? 1f : 1f - (jumpTime - remainTime) / jumpTime);
        return traveledDistance + remainDistance;
    }

    public bool IsKilledHere(Vector3 position)
    {
        return position.z < 0f;
    }
}
