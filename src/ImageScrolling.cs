/*
 * Grows a UI element's height by scrollSpeed units per second and wraps it back by the original
 * height. The height therefore cycles between one and two times its starting value.
 */
using UnityEngine;
using UnityEngine.UI;

public class ImageScrolling : MonoBehaviour
{
    private RectTransform rectTransform;
    private Vector2 originalSizeDelta;

    [SerializeField]
    private float scrollSpeed = 100f; 

    void Start()
    {
        rectTransform = GetComponent<RectTransform>();
        originalSizeDelta = rectTransform.sizeDelta;
    }

    void Update()
    {
        Vector2 newSizeDelta = rectTransform.sizeDelta;
        newSizeDelta.y += scrollSpeed * Time.deltaTime;

        if (newSizeDelta.y > originalSizeDelta.y * 2)
        {
            newSizeDelta.y -= originalSizeDelta.y;
        }

        rectTransform.sizeDelta = newSizeDelta;
    }
}
