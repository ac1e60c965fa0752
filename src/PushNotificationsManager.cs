/*
 * Schedules the game's local notifications through the store service. These are an inactivity
 * reminder, three promotion reminders whose text carries each product's localized price, and timer
 * reminders for several groups of ids. SetUpNotifications calls CleanGameTimersNotifications, then
 * registers the whole set again. It runs at Start, on quit and whenever the app loses focus.
 * Separately, notifications are switched on once the main tutorial checkpoint is reached, either
 * when the checkpoint event fires or when the main menu situation runs this listener.
 */
using System;
using UnityEngine;
using TaldeDex;

public class PushNotificationsManager : MonoBehaviour, ISituationListener {

    /* PROMO NOTIFICATIONS */
    public Promotion blobPromotion;
    public Promotion bundleAPromotion;
    public Promotion bundleBPromotion;
    
    private const int PRIORITY = 50;
    private const string TUTO_CHECKPOINT = "MainTutoCompleted";
    
	[TaldeDex.GameDesignParam("STORE","",Help="Seconds before inactivity notification")]
	public long inactivitySeconds = 432000; //5 days

	[TaldeDex.GameDesignParam("STORE","",Help="Seconds before promo notification")]
	public long promosEarlySeconds = 900; //15 mins

	//keys
	private string[] timersNotifFloydsID = new string[] {"awake_base","awake_gunner","awake_bubbler",
														"awake_bomber","awake_flame","awake_shotgun"};
	
	private string[] promosBundleBlobNotifcationID = new string[] {"promo_bundle_blob"};
	private string[] promosBundleANotifcationID = new string[] {"promo_bundle_small"};
	private string[] promosBundleBNotifcationID = new string[] {"promo_bundle_big"};

	private string[] timersNotifBossID = new string[] {"boss_stack"};
	private string[] timerNotifStickerPacksID = new string[] {"pack_reward", "pack_reward2"};
    
    void Start() {
		SetUpNotifications();
        Singleton<TutorialManager>.GetInstance().onCheckpointReached += CheckNotifications;
        Singleton<SituationManager>.GetInstance().RegisterListener(SituationManager.Situations.MainMenu, this);
    }

    /// <summary>
    /// On the main menu, enables notifications if the tutorial checkpoint was reached and they are
    /// still off, then reports back through the callback when one is given.
    /// </summary>
    public void Run(SituationManager.Situations situation, Action<SituationManager.Situations, ISituationListener> callback) {
        if (Singleton<TutorialManager>.GetInstance().WasItReachedCheckpoint(TUTO_CHECKPOINT) && !Services.GetInstance().GetNotifications().IsNotificationsEnabled()) {
            Services.GetInstance().SetNotifications();
        }
        if (callback != null) {
            callback.Invoke(situation, this);
        }
    }

    /// <summary>
    /// Event-driven form of the same check: reacts only to the main tutorial checkpoint, and only
    /// while notifications are off.
    /// </summary>
    private void CheckNotifications(string checkpoint) {
        if (checkpoint == TUTO_CHECKPOINT && !Services.GetInstance().GetNotifications().IsNotificationsEnabled()) {
            Services.GetInstance().SetNotifications();
        }
    }

    public int GetPriority() {
        return PRIORITY;
    }

    /// <summary>
    /// Each singleton is checked for null before unsubscribing, so teardown goes on when either one
    /// is already gone.
    /// </summary>
    void OnDestroy() {
        if (Singleton<SituationManager>.GetInstance() != null) {
            Singleton<SituationManager>.GetInstance().UnregisterListener(SituationManager.Situations.MainMenu, this);
        }
        if (Singleton<TutorialManager>.GetInstance() != null) {
            Singleton<TutorialManager>.GetInstance().onCheckpointReached -= CheckNotifications;
        }
    }
    
    void OnApplicationQuit() {
		SetUpNotifications();
	}

	/// <summary>
	/// Only losing focus reschedules; regaining focus does nothing here.
	/// </summary>
	void OnApplicationFocus(bool focusStatus) {
		if(!focusStatus) {
			SetUpNotifications();
		}
	}

	void SetUpNotifications() {
		var store = Services.GetInstance().GetStore();
		var i18n = Services.GetInstance().GetI18NSupport();

		// Cleared before registering again, because this method runs several times over a session.
		store.CleanGameTimersNotifications();
		
		string skuID = string.Empty;

		//Get product handles
		skuID = StoreParams.GetSKU(blobPromotion.GetPromoSkuId());
		// Each promotion's sku id is mapped through StoreParams.GetSKU before the listing is
		// fetched. The listing's displayPrice later fills the format placeholder of the localized
		// message.
		ProductListing blob = store.GetProductListing(skuID);

		skuID = StoreParams.GetSKU(bundleAPromotion.GetPromoSkuId());
		ProductListing smallBundle = store.GetProductListing(skuID);

		skuID = StoreParams.GetSKU(bundleBPromotion.GetPromoSkuId());
		ProductListing bigBundle = store.GetProductListing(skuID);
		
		//Localize notification messages:

		string blobMessage = string.Format(
			i18n.LocalizeString("NOTIF_PROMO_BLOB_TEXT"), 
			blob.displayPrice);

		string bundleAMessage = string.Format(
			i18n.LocalizeString("NOTIF_PROMO_BUNDLE_A_TEXT"), 
			smallBundle.displayPrice);

		string bundleBMessage = string.Format(
			i18n.LocalizeString("NOTIF_PROMO_BUNDLE_B_TEXT"), 
			bigBundle.displayPrice);

		//Set notifications
		TimerNotification inactivityNotification = new TimerNotification(
			i18n.LocalizeString("NOTIF_INACTIVITY_TITLE"),
			i18n.LocalizeString("NOTIF_INACTIVITY_TEXT"),
			(int)inactivitySeconds);
		// Unlike the notifications below, the inactivity one carries no id array.
		store.SetGameTimersNotification(inactivityNotification);

		// All three promotion notifications share promosEarlySeconds and differ only in title,
		// message and id array.
		TimerNotification blobOfferNotif = new TimerNotification(
			i18n.LocalizeString("NOTIF_PROMO_BLOB_TITLE"),
			blobMessage,
			promosBundleBlobNotifcationID,
			(int)promosEarlySeconds);
		store.SetGameTimersNotification(blobOfferNotif);

		TimerNotification bundleOfferANotif = new TimerNotification(
			i18n.LocalizeString("NOTIF_PROMO_BUNDLE_A_TITLE"),
			bundleAMessage,
			promosBundleANotifcationID,
			(int)promosEarlySeconds);
		store.SetGameTimersNotification(bundleOfferANotif);

		TimerNotification bundleOfferBNotif = new TimerNotification(
			i18n.LocalizeString("NOTIF_PROMO_BUNDLE_B_TITLE"),
			bundleBMessage,
			promosBundleBNotifcationID,
			(int)promosEarlySeconds);
		store.SetGameTimersNotification(bundleOfferBNotif);


		// The three timer groups pass 0 where the promotions pass promosEarlySeconds.
		TimerNotification timerNotifications = new TimerNotification(
			i18n.LocalizeString("NOTIF_TIMER_TITLE"),
			i18n.LocalizeString("NOTIF_TIMER_TEXT"),
			timersNotifFloydsID,
			0);
		store.SetGameTimersNotification(timerNotifications);
		
		TimerNotification timerNotificationsBosses = new TimerNotification(
			i18n.LocalizeString("NOTIF_TIMER_TITLE_BOSSES"),
			i18n.LocalizeString("NOTIF_TIMER_TEXT_BOSSES"),
			timersNotifBossID,
			0);
		store.SetGameTimersNotification(timerNotificationsBosses);

		TimerNotification timerNotificationsStickerPacks = new TimerNotification(
			i18n.LocalizeString("NOTIF_TIMER_TITLE_STICKERPACKS"),
			i18n.LocalizeString("NOTIF_TIMER_TEXT_STICKERPACKS"),
			timerNotifStickerPacksID,
			0);
		store.SetGameTimersNotification(timerNotificationsStickerPacks);
	}
}
