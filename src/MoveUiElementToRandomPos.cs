/*
 * Pushes a UI element "distance" units in a random direction in the screen plane, interpolating
 * linearly over "duration" seconds. Once it is within 5 units of the target, the element destroys
 * this component.
 */
using UnityEngine;
using UnityEngine.UI;

public class MoveUiElementToRandomPos : MonoBehaviour
{

    private Vector3 randomPos;
    [HideInInspector]
    public float distance = 100;
    [HideInInspector]
    public float duration = 0;

    private Vector3 startPos;
    private float startTime;
    private RectTransform transformUI;

    // Use this for initialization
    void Start()
    {
        transformUI = GetComponent<RectTransform>();
        // The random x and y direction is normalized, so the target lies "distance" units from the
        // start whatever values were drawn.
        randomPos = transformUI.localPosition + Vector3.Normalize(new Vector3(Random.Range(-1f, 1f), Random.Range(-1f, 1f), 0)) * distance;
        // Start sets duration to 0.2 seconds, replacing any value assigned before Start.
        duration = 0.2f;
        startPos = transformUI.localPosition;
        startTime = Time.time;
    }

    // Update is called once per frame
    void Update()
    {
        if (Vector3.Distance(randomPos, transformUI.localPosition) > 5)
        {
            MoveToPosition();
        }
        else
        {
            Destroy(this);
        }
    }

    void MoveToPosition()
    {
        if (Time.time < startTime)
            return;

        // t passes 1 after "duration" seconds; Lerp clamps it, so the element stops at the target
        // and the distance check then removes the component.
        float t = (Time.time - startTime) / duration;

        Vector2 pos = Vector2.Lerp(startPos, randomPos, t);

        transformUI.anchoredPosition = pos;
    }
}
