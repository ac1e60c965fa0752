/*
 * Store screen with a plutonium tab and a sticker-pack tab. Start checks that the store is
 * reachable. If it is not, the screen closes with a localized dialog, unless the tutorial is
 * between its open-store and final-dialog checkpoints. StoreAvailableStart takes over the back key
 * and registers an Album callback, and OnDestroy gives the back key back and pops the analytics
 * screen. SelectTab brings a tab to the front, plays its animation, fires tutorial and sound
 * events and records the screen change for analytics.
 */
using System;
using UnityEngine;
using TaldeDex;

public class ShopScreen : MonoBehaviour {

	[SerializeField] Transform plutoniumTab;
	[SerializeField] Transform stickerPackTab;
	const string UI_BLIP = "ui_blip";
	const string UI_BLOP = "ui_blop";
	Action previousAction;

	string TUTORIAL_STORE_CHECKPOINT = "OpenStore";
	string TUTORIAL_FINAL_DIALOGS_CHECKPOINT = "WaitingForFinalDialogs";

	string cantReachStore = "CANTREACHSTORE";
	static int storeTabOpenedHash = Animator.StringToHash("StoreTabOpened");
	static int stickersTabOpenedHash = Animator.StringToHash("StickersTabOpened");
	private int plutoniumHash = Animator.StringToHash("PlutoniumTab");
	private int stickersHash = Animator.StringToHash("StickersTab");

	private void Start(){
		IStore store = Services.GetInstance().GetStore();
		if(Singleton<Album>.GetInstance() != null)
			Singleton<Album>.GetInstance().checkStickersCounter++;
		if(!store.IsReady() || !store.HaveRealStoreProducts()){
			// Inside this tutorial window the store opens even when it is not ready, so the
			// tutorial step is not blocked by the error dialog.
			if(Singleton<TutorialManager>.GetInstance().WasItReachedCheckpoint(TUTORIAL_STORE_CHECKPOINT) && !Singleton<TutorialManager>.GetInstance().WasItReachedCheckpoint(TUTORIAL_FINAL_DIALOGS_CHECKPOINT)){
				StoreAvailableStart();
				return;
			}
			// The field is overwritten with its localized text, so the key is used only once per
			// instance.
			cantReachStore = Services.GetInstance().GetI18NSupport().LocalizeString(cantReachStore);
			Singleton<UIWidgetMaker>.GetInstance().MakeDialog(cantReachStore, null, false);
			Destroy(gameObject);
		}
		StoreAvailableStart();
	}

	private void StoreAvailableStart(){
		if(Singleton<Album>.GetInstance() != null){
			GetComponent<ScreenController>().SetDestroyCallback(() => {
				Singleton<Album>.GetInstance().checkStickersCounter--;
				Singleton<Album>.GetInstance().CheckForSticker();
			});
		}
		// The saved action is restored in OnDestroy; the back key is redirected only when a
		// ScreenController is present.
		previousAction = Services.GetInstance().GetBackKeyAction();
		System.Action action = null;
		if(GetComponent<ScreenController>() != null){
			action = GetComponent<ScreenController>().Destroy;
			Services.GetInstance().SetBackKeyAction(action);
		}
	}

	public void SelectTab(int tab){
		// The one-argument overload passes firstTime as false, so the analytics screen is swapped
		// rather than pushed.
		SelectTab(tab, false);
	}

	public void SelectTab(int tab, bool firstTime = false){
		Animator animator = GetComponent<Animator>();
		// Tab 0 is plutonium; any other value selects the sticker tab. Moving the tab to the last
		// sibling draws it above the other tab.
		if (tab == 0) {
			plutoniumTab.SetAsLastSibling();
			animator.Play(plutoniumHash);
			Singleton<TutorialManager>.GetInstance().SetTrigger(storeTabOpenedHash);
			WwiseEventManager.SendSFXEvent(UI_BLIP, this.gameObject);
			// The first selection pushes an analytics screen and later ones swap it, so the single
			// PopScreen in OnDestroy balances the one push.
			if (!firstTime)
				Singleton<GamePlayAnalytics>.GetInstance().SwapScreen("Store");
			else
				Singleton<GamePlayAnalytics>.GetInstance().PushScreen("Store");
		} else {
			stickerPackTab.SetAsLastSibling();
			animator.Play(stickersHash);
			Singleton<TutorialManager>.GetInstance().SetTrigger(stickersTabOpenedHash);
			WwiseEventManager.SendSFXEvent(UI_BLIP, this.gameObject);
			if (!firstTime)
				Singleton<GamePlayAnalytics>.GetInstance().SwapScreen("StickerStore");
			else
				Singleton<GamePlayAnalytics>.GetInstance().PushScreen("StickerStore");
		}
	}

	private void OnDestroy(){
		if(Singleton<GamePlayAnalytics>.GetInstance() != null){
			Singleton<GamePlayAnalytics>.GetInstance().PopScreen();
		}
		if(Services.GetInstance() != null){
			Services.GetInstance().SetBackKeyAction(previousAction);
		}
	}
}
