/*
 * Shows a badge with the number of stickers waiting to be processed and hides it when there are
 * none. The count is taken at Start and again in the frame after any sticker is gained.
 */
using UnityEngine;
using UnityEngine.UI;

public class StickersToPasteCounterTag : MonoBehaviour {
	[SerializeField] private GameObject tagGO;
	[SerializeField] private Text tagLabel;
	const string FORMAT = "0";
	private bool updateTag = false;

	private void Start(){
		CheckForStickers();
		EventDispatcher.onStickerGained += OnStickerGained;
	}

	private void Update(){
		if(updateTag){
			updateTag = false;
			CheckForStickers();
		}
	}

	private void OnDestroy(){
		EventDispatcher.onStickerGained -= OnStickerGained;
	}

	/// <summary>
	/// The handler only raises a flag, so several stickers gained in one frame cause a single
	/// recount in the next Update.
	/// </summary>
	private void OnStickerGained(Sticker sticker){
		updateTag = true;
	}

	private void CheckForStickers(){
		int stickerCount = Singleton<StickerManager>.GetInstance().GetAllStickersToProcess().Length;
		// The badge is hidden at zero, but the label text is still written.
		tagGO.SetActive(stickerCount > 0);
		tagLabel.text = stickerCount.ToString(FORMAT);
	}
}
