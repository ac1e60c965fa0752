/*
 * Slides a UI element's anchored position from "from" to "to" over "time" seconds each time it is
 * enabled, then disables itself; enabling it again restarts the slide.
 */
using UnityEngine;

public class MoveFromTo : MonoBehaviour
{
    [SerializeField] private float time;

    public Vector2 from;
    public Vector2 to;

    private float currentTime;

    private RectTransform rectTransform;

    private void Awake()
    {
        rectTransform = GetComponent<RectTransform>();
    }

    private void OnEnable()
    {
        currentTime = 0f;
        rectTransform.anchoredPosition = from;
    }

    private void Update()
    {
        currentTime += Time.deltaTime;

        // Lerp clamps its factor, so the last frame lands exactly on "to".
        rectTransform.anchoredPosition = Vector2.Lerp(from, to, currentTime / time);

        if (currentTime >= time)
        {
            this.enabled = false;
        }
    }
}
