/*
 * Filters UI raycasts so that only points over sprite pixels whose alpha is above a cutout count
 * as hits. Start caches the sprite from the Image on this object or a child, along with its
 * texture rect and this RectTransform. Start must run before any raycast. IsRaycastLocationValid
 * turns the screen point into a 0..1 position in the rect, maps that onto the sprite's pixels in
 * its texture, and samples that pixel's alpha.
 */
using TaldeDex;
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(RectTransform))]
public class AlphaRaycastMask : MonoBehaviour, ICanvasRaycastFilter {
    private const string READ_WRITE_WARNING = "Texture not readable, try changing texture type to Advanced and mark it as Read/Write enabled.";

    /// <summary>
    /// The test is strictly greater, so 0 rejects only fully transparent pixels.
    /// </summary>
    [SerializeField] private float alphaCutout = 0;
    private Sprite sprite;
    private Rect spriteRect;
    private RectTransform rectTransform;

    private void Start() {
        sprite = GetComponentInChildren<Image>().sprite;
        spriteRect = sprite.textureRect;
        rectTransform = GetComponent<RectTransform>();
    }

    public bool IsRaycastLocationValid(Vector2 screenPoint, Camera eventCamera) {
        // get the point in the rect
        RectTransformUtility.ScreenPointToLocalPointInRectangle(rectTransform, screenPoint, eventCamera, out Vector2 localPoint);
        // normalize it
        localPoint = new Vector2(
            (localPoint.x + rectTransform.pivot.x * rectTransform.rect.width) / rectTransform.rect.width,
            (localPoint.y + rectTransform.pivot.y * rectTransform.rect.height) / rectTransform.rect.height);
        // get the point in the sprite (as pixels)
        int x = Mathf.FloorToInt(spriteRect.x + spriteRect.width * localPoint.x);
        // For example, with spriteRect x=0 and width=100, a normalized x of 0.5 samples pixel 50.
        int y = Mathf.FloorToInt(spriteRect.y + spriteRect.height * localPoint.y);
        try {
            return sprite.texture.GetPixel(x, y).a > alphaCutout;
        } catch (UnityException) {
            // GetPixel throws on unreadable textures, so the hit is rejected.
            Log.w(READ_WRITE_WARNING);
            return false;
        }
    }
}
