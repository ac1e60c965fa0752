/*
 * Moves a mob in a repeating zigzag toward negative z: a down leg, a sideways leg, another down
 * leg, then a sideways leg back to x zero. Start derives the leg lengths from the step counts and
 * caches the animated child's scale, and Path must run only after it. Path converts time to
 * distance, walks the legs in order and mirrors the art horizontally on each down leg.
 */
using UnityEngine;

public class BeanMovement : MonoBehaviour, IMobMovement
{
    [SerializeField]
    float speed;

    [SerializeField]
    float stepDistance;
    [SerializeField]
    int downSteps;
    [SerializeField]
    int sideSteps;
    [SerializeField]
    bool leftSteps;

    Transform artTransform;

    Vector3 originalScale;
    /// <summary>
    /// Sum of all four legs; Path wraps distance by it.
    /// </summary>
    float cicleDistance;
    float downDistance;
    float sideDistance;

    void Start()
    {
        artTransform = GetComponentInChildren<Animator>().transform;
        originalScale = artTransform.localScale;
        downDistance = stepDistance * downSteps;
        sideDistance = stepDistance * sideSteps;
        cicleDistance = 2 * downDistance + 2 * sideDistance;
    }
    
    public Vector3 Path(float time)
    {
        float distance = speed * time;

        // Whole cycles already completed, each ending two down legs further along z. With
        // stepDistance 1, downSteps 2 and sideSteps 3, a cycle is 10 units long, so distance 25
        // gives 2 cycles, z 8 and 5 units left in the third cycle.
        float cicleComponent = Mathf.Floor(distance / cicleDistance);

        float x = 0;
        float z = cicleComponent * stepDistance * 2 * downSteps;

        distance = distance - cicleComponent * cicleDistance;

        if (distance < downDistance)
        {
            artTransform.localScale = new Vector3(originalScale.x * (leftSteps ? 1 : -1), originalScale.y, originalScale.z);
            return new Vector3(x, 0, -distance - z);
        }
        z += downDistance;
        distance -= downDistance;

        // Side legs leave z unchanged; leftSteps picks negative x for the first side leg.
        if (distance < sideDistance)
        {
            return new Vector3(distance * (leftSteps ? -1 : 1) + x, 0, -z);
        }
        x += sideDistance * (leftSteps ? -1 : 1);
        distance -= sideDistance;

        if (distance < downDistance)
        {
            artTransform.localScale = new Vector3(originalScale.x * (leftSteps ? -1 : 1), originalScale.y, originalScale.z);
            return new Vector3(x, 0, -distance - z);
        }
        z += downDistance;
        distance -= downDistance;

        // The final leg moves opposite to the first side leg, so x returns to zero as the cycle
        // closes.
        return new Vector3(distance * (leftSteps ? 1 : -1) + x, 0, -z);
    }

    public bool IsKilledHere(Vector3 position)
    {
        // Called with the mob's position; any z below zero counts as a kill.
        return position.z < 0;
    }
}
