/*
 * Subscribes on Start to the sticker-packs-gained event and asks UIWidgetMaker to build the
 * open-packs screen for those packs. The handler is removed again in OnDestroy.
 */
using UnityEngine;

public class StickerPackOpenListener : MonoBehaviour {

    UIWidgetMaker uiWidgetMaker;

	// Use this for initialization
	void Start () {
        uiWidgetMaker = Singleton<UIWidgetMaker>.GetInstance();
        EventDispatcher.onStickerPacksGained += StartStickerPacksOpeningFlow;
	}

    public void StartStickerPacksOpeningFlow(StickerPack[] packs, bool giveXp)
    {
        uiWidgetMaker.MakeOpenPacksScreen(packs, giveXp, true);
    }
	void OnDestroy () {
        EventDispatcher.onStickerPacksGained -= StartStickerPacksOpeningFlow;
	}
}
