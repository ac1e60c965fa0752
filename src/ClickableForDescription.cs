/*
 * Opens a description bubble when this object is clicked. A shared counter can block this: callers
 * raise it to switch descriptions off and lower it in pairs to switch them back on.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class ClickableForDescription : MonoBehaviour, IPointerClickHandler {

	private static int hintsDisabledStack = 0;

	public static void DisableDescriptions () {
		hintsDisabledStack++;
	}

	public static void EnableDescriptions () {
		// Clamped at zero, so an unmatched enable call cannot absorb the next disable call.
		hintsDisabledStack = Mathf.Clamp(hintsDisabledStack - 1, 0, int.MaxValue);
	}

	public static bool AreDescriptionsEnabled () {
		return hintsDisabledStack == 0;
	}

	public void OnPointerClick (PointerEventData eventData) {
		if (!AreDescriptionsEnabled()) {
			return;
		}
		var descBubble = GetComponentInParent<DisplayDescriptionBubble>();
		if (descBubble != null) {
			descBubble.DisplayDescription();
		}
		else {
			var stickerDesc = GetComponentInParent<DisplayStickerDescBubble>();
			if (stickerDesc != null) {
				stickerDesc.DisplayDescription();
			}
		}
	
	}
}
