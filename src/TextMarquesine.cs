/*
 * Scrolls a text label sideways as an endless marquee. DoMarquesine clones the child Text enough
 * times to cover this rect's width plus one more, placed end to end. Update then moves them all
 * left each frame and wraps back by one label width. It starts on its own only with autoplay;
 * otherwise it starts when DoMarquesine is called, and Update builds the labels if there are none
 * yet.
 */
using UnityEngine;
using UnityEngine.UI;

public class TextMarquesine : MonoBehaviour {

    [SerializeField]
    bool autoplay;

    [SerializeField]
    float speed = 200;

    Text[] labels;

    float labelWidth;

    float accumulatedDrift;
    float currentSpeed;

	// Use this for initialization
	void Awake () {
        accumulatedDrift = 0f;
        enabled = autoplay;

        currentSpeed = speed;
	}

    public void DoubleSpeed()
    {
        currentSpeed = speed * 4f;
    }

    public void NormalSpeed()
    {
        currentSpeed = speed;
    }

    public void DoMarquesine()
    {
        var mainLabel = GetComponentInChildren<Text>();
        var mainRect = mainLabel.GetComponent<RectTransform>();

        labelWidth = mainRect.rect.width * mainRect.localScale.x;
        var size = GetComponent<RectTransform>().rect.width;

        if (labelWidth <= 0)
        {
            return;
        }

        // Example: a 500-wide rect and a 200-wide label give ceil(2.5)+1 = 4 labels, or 800 units
        // of text, which still covers 500 after drifting one label width.
        var numberOfLabels = Mathf.CeilToInt(size / labelWidth) + 1;

        labels = new Text[numberOfLabels];
        labels[0] = mainLabel;
        // Anchoring and pivoting at x = 0 makes anchoredPosition.x the label's left edge, so
        // offsets of labelWidth * i put the copies end to end.
        mainRect.pivot = mainRect.anchorMin = mainRect.anchorMax = new Vector2(0, mainRect.pivot.y);
        mainRect.anchoredPosition = Vector2.zero;

        for (int i = 1; i < numberOfLabels; ++i)
        {
            var newLabel = Instantiate(mainLabel.gameObject, mainLabel.transform.position, Quaternion.identity);
            newLabel.transform.SetParent(mainRect.parent);

            newLabel.transform.localScale = mainRect.localScale;
            newLabel.GetComponent<RectTransform>().anchoredPosition = new Vector2(labelWidth * i, 0);

            labels[i] = newLabel.GetComponent<Text>();
        }

        enabled = true;
    }

    void Update()
    {
        if (labels == null)
        {
            DoMarquesine();

            // When the label width is not positive, no labels are built and Update tries again on
            // the next frame.
            if (labels == null)
            {
                return;
            }
        }

        accumulatedDrift -= Time.deltaTime * currentSpeed;

        // Moving back by one label width keeps the drift small, and because the copies are
        // identical the jump cannot be seen.
        if (accumulatedDrift < -labelWidth)
        {
            accumulatedDrift += labelWidth;
        }

        for (int i = 0; i < labels.Length; ++i)
        {
            labels[i].GetComponent<RectTransform>().anchoredPosition = new Vector2(accumulatedDrift + labelWidth * i, 0);
        }
    }
}
