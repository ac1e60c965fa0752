using UnityEngine;

public class DailyGiftSlot : MonoBehaviour {

	[SerializeField]
	private Sprite highlightSlotSprite;

	[SerializeField]
	private GameObject highlight;

	[SerializeField]
	private GameObject blackOverlay;

	/// <summary>
	/// Only turns the highlight on; nothing here turns it back off.
	/// </summary>
	public void Highlight() {
		// highlight the frame
		GetComponent<UnityEngine.UI.Image>().sprite = highlightSlotSprite;

		// highlight the object inside the frame
		highlight.SetActive(true);
	}

	public void TurnOnBlackOverlay() {
		blackOverlay.SetActive(true);
	}
}
