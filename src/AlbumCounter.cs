/*
 * Shows the pasted sticker count over the total as "pasted/total". It refreshes at start and on
 * each sticker-pasted event.
 */
using UnityEngine;
using UnityEngine.UI;

public class AlbumCounter : MonoBehaviour {  
    [SerializeField] private Text counter;
    
    private void Start() {
        EventDispatcher.onStickerPasted += UpdateCounter;
        
        // UpdateCounter ignores its arguments, so null and false only force the first display.
        UpdateCounter(null, false);
    }
    
    private void OnDestroy() {
        EventDispatcher.onStickerPasted -= UpdateCounter;
    }
    
    public void UpdateCounter(Sticker sticker, bool firstTimePasted) {
        counter.text = Singleton<StickerManager>.GetInstance().GetPastedStickersCount() + "/" + Singleton<StickerManager>.GetInstance().GetTotalStickersCount();
    }
}
