/*
 * Opens a pooled DescriptionBubble for this element. It takes an instance from the pool, parents
 * it under the dialogue UI group while keeping local values, resets its scale and zeroes its
 * offsets so it fills that group. Only then does it call Initialize with this object's world
 * position. The order matters, because Initialize converts the point through the new parent. The
 * description tag and prefab can be swapped at runtime.
 */
using UnityEngine;
using TaldeDex;

public class DisplayDescriptionBubble : MonoBehaviour
{
	[SerializeField] private string descriptionTag;
	[SerializeField] private DescriptionBubble.DescBubbleArrowPosition arrowPosition;
    [SerializeField] private DescriptionBubble descBubblePrefab;
	[SerializeField] private Vector3 offset = Vector3.zero;

	public void DisplayDescription()
	{
        DescriptionBubble newDescriptionBubble = Pool.Instantiate(descBubblePrefab.gameObject).GetComponent<DescriptionBubble>();
        RectTransform descBubbleRectTransf = newDescriptionBubble.GetComponent<RectTransform>();
        descBubbleRectTransf.SetParent(Singleton<UIWidgetMaker>.GetInstance().GetGroup(UIWidgetMaker.UI_GROUP.DIALOGUE), false);
        descBubbleRectTransf.localScale = Vector3.one;
		descBubbleRectTransf.offsetMin = Vector2.zero;
		descBubbleRectTransf.offsetMax = Vector2.zero;
        newDescriptionBubble.Initialize(gameObject, transform.position, offset, arrowPosition, descriptionTag);
	}

    public void SetDescriptionTag(string descTag)
    {
        descriptionTag = descTag;
    }

    public void SetDescBubblePrefab(DescriptionBubble prefab)
    {
        descBubblePrefab = prefab;
    }
}
