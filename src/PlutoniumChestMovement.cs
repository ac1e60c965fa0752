/*
 * Moves an object from a start point to an end point over a set time, adding curve-shaped
 * horizontal and vertical offsets, then destroys it. Without Setup it travels between two zero
 * vectors for one second.
 */
using UnityEngine;

public class PlutoniumChestMovement : MonoBehaviour
{
    private Vector3 origin;

    private Vector3 destination;

    private float duration;

    [SerializeField]
    private Vector3 offSet;

    [SerializeField]
    private AnimationCurve yCurve;

    [SerializeField]
    private AnimationCurve xCurve;

    private float totalTime = 1f;

    public void Setup(Vector3 start, Vector3 end, float duration)
    {
        origin = start;
        destination = end;
        totalTime = duration;
    }

    private void Update()
    {
        // This field holds elapsed scaled time, while Setup's duration argument sets totalTime, so
        // the motion halts when time is stopped.
        duration += Time.deltaTime;
        float num = duration / totalTime;
        // Each curve scales its offSet component: at progress 0.5 with yCurve returning 1 and
        // offSet.y of 2, the object sits 2 units above the straight path.
        base.transform.position = Vector3.Lerp(origin, destination, num) + new Vector3(xCurve.Evaluate(num) * offSet.x, yCurve.Evaluate(num) * offSet.y, 0f);
        if (duration > totalTime)
        {
            duration = 0f;
            Object.Destroy(base.gameObject);
        }
    }
}
