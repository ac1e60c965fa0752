/*
 * Promo popup that offers extra avatar slots. Init shows it only every intervalsToShowPromo calls,
 * and only when the store is ready and the avatar count is below the maximum; otherwise it cancels
 * and destroys itself at once. When shown, Init picks a single-slot SKU and an SKU matching
 * exactly the remaining slot count, fills in prices, locks the matching slot widgets and pauses
 * shared audio through the static WwiseSetSwitch.pauseCounter. Buy starts a store purchase and
 * listens on the static PlatformServices events; success unlocks slot widgets one by one and
 * closes after a delay, while Cancel runs finishCallback. Opening the screen stops game time and
 * destroying it restarts it.
 */
using TaldeDex;
using TaldeDex.GameDesignParams;

using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using UnityEngine;
using UnityEngine.UI;

using Debug = TaldeDex.Debug;

public class UnlockFloydSlotsScreen : ScreenController
{
	public const string SAVE_KEY = "UNLOCKFLOYDSLOTSSCREEN";

	private const int SAVE_VERSION = 1;



	private const string PROMO_PER_5_SLOTS = "PROMO_BESTVALUEFLOYDX5";
	private const string PROMO_PER_4_SLOTS = "PROMO_BESTVALUEFLOYDX4";
	private const string PROMO_PER_3_SLOTS = "PROMO_BESTVALUEFLOYDX3";
	private const string PROMO_PER_2_SLOTS = "PROMO_BESTVALUEFLOYDX2";
	private const string PROMO_PER_1_SLOTS = "PROMO_BESTVALUEFLOYDX1";

	private const string BUY_ANIMATION = "Buy";
	private const string BUY_ERROR_MESSAGE = "BUY_PROMO_ERROR_MESSAGE";

	private const string PAUSE_ALL = "pause_all";
	private const string MUSIC_PACK_OPENING_SPECIAL = "music_pack_opening_special";
	private const string MUSIC_PACK_OPENING_SPECIAL_STOP = "music_pack_opening_special_stop";
	private const string MUSIC_PACK_SPECIAL_STOP = "music_pack_opening_special_stop";
	private const string RESUME_ALL = "resume_all";

	private const string PROMO_ID = "FloydSlotsPromo";

	private const string PROMO_SOURCE = "OnPlayerDie";

	/// <summary>
	/// Divisor for the view counter: with 3 the promo shows on calls 0, 3 and 6 and cancels on the
	/// rest; 1 shows it every time.
	/// </summary>
	[Space]
	[GameDesignParam("STORE", "", Help = "Every x views. 1 is all the time")]
	[SerializeField]
	int intervalsToShowPromo = 1;

	[Space]
	[SerializeField]
	private GameObject oneSlotsButton;

	[SerializeField]
	private Text oneSlotPriceLabel;

	[Space]
	[SerializeField]
	private GameObject allSlotsButton;
	[SerializeField]
	private Text allSlotPriceLabel;

	[Space]
	[SerializeField]
	float unlockSlotDelay = 0.3f;

	/// <summary>
	/// Slot widgets in display order; ConfigureSlots locks those at the end of the array, and
	/// PlayUnlockSlots unlocks locked ones starting from the front.
	/// </summary>
	[SerializeField]
	UnlockFloydSlotScreenSlot[] slots;

	[SerializeField]
	Text promoPercentageText;
	[SerializeField]
	private Button buyButtonAll;

	[SerializeField]
	private Button buyButtonSingle;

	/// <summary>
	/// continueCallback runs only after a successful purchase; finishCallback runs only from
	/// SendCancel.
	/// </summary>
	Action continueCallback;
	Action finishCallback;

	/// <summary>
	/// oneSku and allSku stay empty when no matching product is found, which also hides the
	/// matching button; workingSku is non-empty only while a purchase is pending, and it blocks
	/// further Buy calls.
	/// </summary>
	private string oneSku = string.Empty;
	private string allSku = string.Empty;
	private string workingSku = string.Empty;

	/// <summary>
	/// Number of slots to animate after purchase: -1 until Init, then the remaining slot count, set
	/// to 1 by Buy when the single-slot SKU is bought.
	/// </summary>
	int unlockedSlots = -1;
	/// <summary>
	/// canceled makes SendCancel run once; pauseHeld marks that this screen owns one increment of
	/// the shared pauseCounter, so ReleasePause gives it back at most once.
	/// </summary>
	bool canceled;
	bool pauseHeld;

	public void Init(Action continueCallback, Action finishCallback)
	{
		this.continueCallback = continueCallback;
		this.finishCallback = finishCallback;

		LoadMementoFromStorage();

		// The counter is read before the increment, so the very first call (0) always passes the
		// modulo test, and every call counts, including ones later cancelled by the store or slot
		// checks.
		int calls = memento.callsCounter;
		memento.callsCounter++;

		if (calls % intervalsToShowPromo != 0)
		{
			// Cancels before any audio pause is taken, so ReleasePause has nothing to undo; the
			// GameObject is destroyed directly instead of through the screen's own Destroy.
			SendCancel(destroyImmediately: true);
			return;
		}

		// Check is store is ready
		IStore store = Services.GetInstance().GetStore();
		if (store == null || !store.IsReady() || !store.HaveRealStoreProducts())
		{
			SendCancel(destroyImmediately: true);
			return;
		}

		AvatarSpawner avatarSpanwer = Singleton<AvatarSpawner>.GetInstance();

		avatarSpanwer.CalculateUnlockedSlots();

		int maxAvarar = avatarSpanwer.GetMaxAvatars();
		int totalAvatars = avatarSpanwer.GetTotalAvatars();
		if (totalAvatars >= maxAvarar)
		{
			SendCancel(destroyImmediately: true);
			return;
		}
		// Get skus

		for (int i = 0; i < AvatarSpawner.slotProducts.Length; i++)
		{
			AvatarSpawner.SlotProduct product = AvatarSpawner.slotProducts[i];
			if (product.slots == 1)
			{
				if (!store.IsFeatureActive(product.feature))
				{
					oneSku = product.sku;
					break;
				}
			}
		}

		if (!string.IsNullOrEmpty(oneSku))
		{

			// Set price label
			ProductListing listing = store.GetProductListing(oneSku);
			oneSlotPriceLabel.text = listing.displayPrice;

			oneSlotsButton.SetActive(true);
		}
		else
		{
			oneSlotsButton.SetActive(false);
		}

		// Example: a maximum of 6 with 4 owned gives 2, so only a product bundling exactly 2 slots
		// qualifies as the all-slots offer. With 1 remaining no bundle matches, because
		// single-slot products are excluded, and the all button is hidden.
		int slotsToUnlock = maxAvarar - totalAvatars;
		for (int i = 0; i < AvatarSpawner.slotProducts.Length; i++)
		{
			AvatarSpawner.SlotProduct product = AvatarSpawner.slotProducts[i];
			if (product.slots != 1 && product.slots == slotsToUnlock && !store.IsFeatureActive(product.feature))
			{
				allSku = product.sku;
				break;
			}
		}

		unlockedSlots = slotsToUnlock;

		// Sets the promo text to the constant for the remaining count; counts outside 1 to 5 leave
		// the label's existing text.
		switch (unlockedSlots)
		{

			case 5:

				promoPercentageText.text = PROMO_PER_5_SLOTS;
				break;

			case 4:
				promoPercentageText.text = PROMO_PER_4_SLOTS;
				break;

			case 3:
				promoPercentageText.text = PROMO_PER_3_SLOTS;
				break;

			case 2:
				promoPercentageText.text = PROMO_PER_2_SLOTS;
				break;

			case 1:
				promoPercentageText.text = PROMO_PER_1_SLOTS;
				break;
			default:
				break;

		}

		if (!string.IsNullOrEmpty(allSku))
		{

			// Set price label
			ProductListing listing = store.GetProductListing(allSku);
			allSlotPriceLabel.text = listing.displayPrice;

			allSlotsButton.SetActive(true);
		}
		else
		{
			allSlotsButton.SetActive(false);
		}

		ConfigureSlots(slotsToUnlock);
		// Only the first holder of the shared counter pauses all audio; later screens just add to
		// the count.
		if (WwiseSetSwitch.pauseCounter < 1)
		{
			WwiseEventManager.SendSFXEvent(PAUSE_ALL, gameObject, false);
		}
		WwiseSetSwitch.pauseCounter++;
		pauseHeld = true;
		WwiseEventManager.SendSFXEvent(MUSIC_PACK_OPENING_SPECIAL, gameObject, false);
		Services.GetInstance().GetAnalytics().SendEvent("Promo", "PromoPopUp:" + PROMO_SOURCE, "PromoPopUp:" + PROMO_ID, 0);

	}

	protected override void Start()
	{
		base.Start();
		// Recorded so that OnDestroy restarts time only if this Start ran.
		timeStoped = true;
		Singleton<TimeScaleHandler>.GetInstance().StopTime();
	}

	bool timeStoped;

	protected override void OnDestroy()
	{
		if (timeStoped)
		{
			Singleton<TimeScaleHandler>.GetInstance().StartTime();
		}
		base.OnDestroy();
	}

	public void BuyOneSlot()
	{
		Buy(oneSku);
	}

	public void BullAllSlots()
	{
		Buy(allSku);
	}

	public void Cancel()
	{
		SendCancel();
	}

	private void SendCancel(bool destroyImmediately = false)
	{
		if (canceled)
		{
			return;
		}

		canceled = true;

		// Audio is released before finishCallback runs, so the callback already sees the
		// decremented counter.
		ReleasePause();
		if (finishCallback != null)
		{
			finishCallback.Invoke();
		}

		if (destroyImmediately)
		{
			Destroy(gameObject);
		}
		else
		{
			Destroy();
		}
	}

	private void ReleasePause()
	{
		if (!pauseHeld)
		{
			return;
		}
		pauseHeld = false;
		WwiseEventManager.SendSFXEvent(MUSIC_PACK_OPENING_SPECIAL_STOP, gameObject, false);
		// Only the last holder to release sends resume_all. Example: with two screens holding, the
		// counter is 2, and the first release leaves 1 and resumes nothing.
		WwiseSetSwitch.pauseCounter--;
		if (WwiseSetSwitch.pauseCounter < 1)
		{
			WwiseEventManager.SendSFXEvent(RESUME_ALL, gameObject, false);
		}
	}

	private void RegisterCallbacks()
	{
		// These events are static, so the handlers stay attached until DeregisterCallbacks; they
		// are added only when a purchase actually starts.
		PlatformServices.OnPurchaseFailed += OnPurchaseFailed;
		PlatformServices.OnPurchaseSuccess += OnPurchaseSuccess;
	}

	private void DeregisterCallbacks()
	{
		PlatformServices.OnPurchaseFailed -= OnPurchaseFailed;
		PlatformServices.OnPurchaseSuccess -= OnPurchaseSuccess;
	}

	private void SendBuyPromoEvent(string sku)
	{
		IStore store = Services.GetInstance().GetStore();
		ProductListing listing = store.GetProductListing(sku);


		// The cast drops any fractional part, so a price of 4.99 is reported as 4.
		long price = (long)listing.price;
		Services.GetInstance().GetAnalytics().SendEvent("Promo", "PromoBuy:" + PROMO_SOURCE, "PromoBuy:" + PROMO_ID, price);
	}
	private void Buy(string sku)
	{
		// Ignores taps while a purchase is pending.
		if (!string.IsNullOrEmpty(workingSku))
		{
			return;
		}

		// Buying the single-slot SKU animates only one slot; otherwise unlockedSlots keeps the
		// count set by Init.
		if (sku == oneSku)
		{
			unlockedSlots = 1;
		}

		IStore store = Services.GetInstance().GetStore();
		// The buy event is sent before CanPurchase, so it is recorded even when the purchase
		// cannot start; in that case the buttons stay enabled and nothing else happens.
		SendBuyPromoEvent(sku);

		if (store.CanPurchase(sku))
		{
			buyButtonAll.interactable = false;
			buyButtonSingle.interactable = false;
			workingSku = sku;
			RegisterCallbacks();
			Singleton<UIWidgetMaker>.GetInstance().MakeWaitingScreen(false);
			store.StartPurchase(sku);
		}
	}

	private void OnPurchaseFailed(string sku)
	{
		// Results for other SKUs, raised on the shared static events, are ignored.
		if (sku != workingSku)
		{
			return;
		}

		// Re-enables both buttons and drops the handlers so the user can try again.
		workingSku = string.Empty;
		buyButtonAll.interactable = true;
		buyButtonSingle.interactable = true;
		DeregisterCallbacks();
		Singleton<UIWidgetMaker>.GetInstance().DestroyWaitingScreen();
		string buyError = Services.GetInstance().GetI18NSupport().LocalizeString(BUY_ERROR_MESSAGE);
		Singleton<UIWidgetMaker>.GetInstance().MakeDialog(buyError);
	}

	private void OnPurchaseSuccess(string sku)
	{
		if (sku != workingSku)
		{
			return;
		}

		workingSku = string.Empty;
		DeregisterCallbacks();
		Singleton<UIWidgetMaker>.GetInstance().DestroyWaitingScreen();
		Singleton<AvatarSpawner>.GetInstance().CalculateUnlockedSlots();
		if (continueCallback != null)
		{
			continueCallback.Invoke();
		}

		EventDispatcher.UnlockFloydSlot(unlockedSlots);

		// Both coroutines run in parallel: slot widgets unlock at unlockSlotDelay steps while
		// DelayPurchase starts closing the screen after 3 seconds.
		StartCoroutine(PlayUnlockSlots(unlockedSlots));
		StartCoroutine(DelayPurchase());
	}

	IEnumerator DelayPurchase()
	{
		// Real-time waits do not depend on Time.timeScale, so they still elapse while this screen
		// has time stopped.
		yield return new WaitForSecondsRealtime(3.0f);

		// destroyEnabled is cleared around the Destroy call with the Buy animation name, and set
		// back after the audio pause is released one second later.
		destroyEnabled = false;

		Destroy(BUY_ANIMATION);
		yield return new WaitForSecondsRealtime(1.0f);
		ReleasePause();

		destroyEnabled = true;
	}

	#region Data

	void LoadMementoFromStorage()
	{
		IPersistentStorage storage = Services.GetInstance().GetPersistentStorage();
		// A missing key or a different saved version starts a fresh counter at 0 and registers it
		// under SAVE_KEY.
		if (storage.HasKey(SAVE_KEY) && storage.GetKeyVersion(SAVE_KEY) == SAVE_VERSION)
		{
			memento = storage.Load<Memento>(SAVE_KEY);
		}
		else
		{
			memento = new Memento();
			storage.Register(SAVE_KEY, memento, SAVE_VERSION);
		}
	}

	[Serializable]
	public class Memento
	{
		public int callsCounter;
	}

	Memento memento = new Memento();

	#endregion
	void ConfigureSlots(int slotsToUnlock)
	{
		for (int i = 0; i < slots.Length; i++)
		{
			// Locks the last slotsToUnlock widgets: with 6 slots and 2 to unlock, indices 4 and 5
			// lock (6-4=2, 6-5=1) and indices 0 to 3 stay as they are.
			if (slots.Length - i <= slotsToUnlock)
			{
				slots[i].Lock();
			}
		}
	}

	IEnumerator PlayUnlockSlots(int amount)
	{
		for (int i = 0; i < slots.Length; i++)
		{
			// Unlock returns false for widgets that are not locked, so the loop skips them. With 1
			// to unlock after the example above, only index 4 opens and index 5 stays locked.
			if (amount > 0)
			{
				if (slots[i].Unlock())
				{
					amount--;
					yield return new WaitForSecondsRealtime(unlockSlotDelay);
				}
			}
		}
	}
}
