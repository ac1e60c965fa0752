/*
 * Variant of DescriptionBubble for the album view, positioned through the album camera instead of
 * the parent's transform. The world point plus offset is turned into viewport coordinates. These
 * are scaled by the canvas reference resolution, whose width is recomputed from the screen aspect,
 * and the result becomes the bubble's anchored position. The body is then shifted away from the
 * arrow by larger fixed amounts than the base: 370 vertically and 510 sideways. The localized text
 * is set last.
 */
using UnityEngine;
using UnityEngine.UI;
using TaldeDex;

public class InAlbumDescriptionBubble : DescriptionBubble
{

    public override void Initialize(GameObject originalCaller, Vector3 origin, Vector3 offset, DescBubbleArrowPosition arrowPosition, string descTag)
    {
        caller = originalCaller;
        arrowPositionPivots[(int)arrowPosition].gameObject.SetActive(true);

        origin += offset;

        // Viewport coordinates run from 0 to 1 across the camera view; z is dropped when assigned
        // to a Vector2.
        bubbleGroup.anchoredPosition = Singleton<AlbumCamera>.GetInstance().localCamera.WorldToViewportPoint(origin);

        var refRes = Singleton<UIWidgetMaker>.GetInstance().GetComponent<CanvasScaler>().referenceResolution;
        // Matches width to the screen aspect: a 1440x2560 screen with a reference height of 1920
        // gives 1440*1920/2560 = 1080.
        refRes.x = Screen.width * refRes.y / Screen.height;

        // Viewport (0.5, 0.25) with a 1080x1920 reference becomes (540, 480).
        var xLocalPosition = bubbleGroup.anchoredPosition.x * refRes.x;
        var yLocalPosition = bubbleGroup.anchoredPosition.y * refRes.y;

        var position = (Vector2.up * yLocalPosition) + (Vector2.right * xLocalPosition);
        bubbleGroup.anchoredPosition = position;

        // Diagonals share the 510 sideways shift of pure left or right, unlike the base class's
        // 180.
        switch (arrowPosition)
        {
            case DescBubbleArrowPosition.Down:
                bubbleGroup.localPosition = bubbleGroup.localPosition + new Vector3(0f, 370f, 0f);
                break;
            case DescBubbleArrowPosition.DownRight:
                bubbleGroup.localPosition = bubbleGroup.localPosition + new Vector3(-510f, 370f, 0f);
                break;
            case DescBubbleArrowPosition.DownLeft:
                bubbleGroup.localPosition = bubbleGroup.localPosition + new Vector3(510, 370f, 0f);
                break;
            case DescBubbleArrowPosition.Right:
                bubbleGroup.localPosition = bubbleGroup.localPosition + new Vector3(-510f, 0f, 0f);
                break;
            case DescBubbleArrowPosition.Left:
                bubbleGroup.localPosition = bubbleGroup.localPosition + new Vector3(510f, 0f, 0f);
                break;
            case DescBubbleArrowPosition.Up:
                bubbleGroup.localPosition = bubbleGroup.localPosition + new Vector3(0f, -370f, 0f);
                break;
            case DescBubbleArrowPosition.UpRight:
                bubbleGroup.localPosition = bubbleGroup.localPosition + new Vector3(-510f, -370f, 0f);
                break;
            case DescBubbleArrowPosition.upLeft:
                bubbleGroup.localPosition = bubbleGroup.localPosition + new Vector3(510, -370f, 0f);
                break;
            default:
                break;
        }

        description.text = localizer.LocalizeString(descTag);
    }
}
