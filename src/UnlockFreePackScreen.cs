/*
 * Promo popup for a single pack SKU, gated by the static ShowPromo. A view counter kept in a
 * lazily loaded static memento must be a multiple of intervalsToShowPromo, the store must be ready
 * and the pack's feature must be inactive before UIWidgetMaker builds the screen with
 * Source.Activation. Init records the source for analytics, and OnEnable fills in the price and
 * pauses shared audio. Buy starts a store purchase tracked through the static PlatformServices
 * events; success fires EventDispatcher.UnlockFreePack and closes after a delay, while Cancel
 * releases the audio and closes at once.
 */
using TaldeDex;
using TaldeDex.GameDesignParams;

using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

using Debug = TaldeDex.Debug;
public class UnlockFreePackScreen : ScreenController
{
	/// <summary>
	/// Source names are sent as text in the analytics events, so renaming a member changes the
	/// reported data.
	/// </summary>
	public enum Source
	{
		Activation,
		Button
	}


	/// <summary>
	/// Static, so it is shared by all instances and read by ShowPromo before any screen exists; the
	/// static constructor passes this type to RemoteGameDesign.ProcessStaticParams before the first
	/// use of any static member.
	/// </summary>
	[GameDesignParam("STORE", "", Help = "Every x views. 1 is all the time")]
	static int intervalsToShowPromo = 1;
	public const string SAVE_KEY = "UNLOCKFREEPACKSCREEN";
	private const string SKU = "floyds.inapp.open_pack_reward2";
	private const string FEATURE = "open_pack_reward2";
	private const string BUY_ANIMATION = "Buy";
	private const string BUY_ERROR_MESSAGE = "BUY_PROMO_ERROR_MESSAGE";

	private const int SAVE_VERSION = 1;

	private const string PAUSE_ALL = "pause_all";
	private const string MUSIC_PACK_OPENING_SPECIAL = "music_pack_opening_special";
	private const string MUSIC_PACK_OPENING_SPECIAL_STOP = "music_pack_opening_special_stop";
	private const string MUSIC_PACK_SPECIAL_STOP = "music_pack_opening_special_stop";
	private const string RESUME_ALL = "resume_all";

	private const string PROMOTION_ID = "UnlockFreePackPromo";

	[SerializeField]
	private Button buyButton;

	private static Memento _memento;
	static UnlockFreePackScreen()
	{
		RemoteGameDesign.ProcessStaticParams(typeof(UnlockFreePackScreen));
	}
	/// <summary>
	/// Loads or creates the memento on first access and caches it; later reads reuse the same
	/// object.
	/// </summary>
	static Memento memento
	{
		get
		{
			if (_memento == null)
			{
				LoadMementoFromStorage();
			}
			return _memento;
		}
	}

	/// <summary>
	/// Non-empty only while a purchase is pending; Buy returns early until a result event clears
	/// it.
	/// </summary>
	string workingSku = string.Empty;

	public static void ShowPromo()
	{
		// The counter is read before the increment, so the first call passes. With an interval of
		// 2, calls 0, 2 and 4 show the screen, and each call counts even when a later check
		// returns.
		int calls = memento.callsCounter;
		memento.callsCounter++;

		if (calls % intervalsToShowPromo != 0)
		{
			return;
		}

		IStore store = Services.GetInstance().GetStore();
		if (store == null || !store.IsReady() || !store.HaveRealStoreProducts())
		{
			return;
		}

		// An active feature means the pack is already owned, so nothing is shown.
		if (store.IsFeatureActive(FEATURE))
		{
			return;
		}

		Singleton<UIWidgetMaker>.GetInstance().MakeUnlockFreePackScreen(Source.Activation);
	}

	private bool canceled;
	private Source source;


	public void Init(Source source)
	{
		this.source = source;
		// source is concatenated by its enum name, giving for example PromoPopUp:Activation.
		Services.GetInstance().GetAnalytics().SendEvent("Promo", "PromoPopUp:" + source, "PromoPopUp:" + UnlockFreePackScreen.PROMOTION_ID, 0);
	}

	[SerializeField]
	private Text priceBtnText;


	public void OnEnable()
	{
		IStore store = Services.GetInstance().GetStore();
		ProductListing listing = store.GetProductListing(SKU);
		priceBtnText.text = listing.displayPrice;

		// pause_all and the counter increment happen only when no other holder has paused; the
		// music event is sent every time the screen is enabled.
		if (WwiseSetSwitch.pauseCounter < 1)
		{
			WwiseEventManager.SendSFXEvent(PAUSE_ALL, gameObject, false);
			WwiseSetSwitch.pauseCounter++;
		}
		WwiseEventManager.SendSFXEvent(MUSIC_PACK_OPENING_SPECIAL, gameObject, false);
	}

	public void BuyFreePack()
	{
		Buy(SKU);
	}

	public void Cancel()
	{
		// The guard limits the audio stop and counter decrement to one per screen.
		if (canceled)
		{
			return;
		}

		WwiseEventManager.SendSFXEvent(MUSIC_PACK_OPENING_SPECIAL_STOP, gameObject, false);
		WwiseEventManager.SendSFXEvent(RESUME_ALL, gameObject, false);
		WwiseSetSwitch.pauseCounter--;

		canceled = true;

		Destroy();
	}

	private void Buy(string sku)
	{
		if (!string.IsNullOrEmpty(workingSku))
		{
			return;
		}

		IStore store = Services.GetInstance().GetStore();
		// The event is sent before CanPurchase, so it is logged even if no purchase starts.
		SendBuyPromoEvent(sku, UnlockFreePackScreen.PROMOTION_ID, source.ToString());
		if (store.CanPurchase(sku))
		{
			buyButton.interactable = false;
			workingSku = sku;
			RegisterCallbacks();
			Singleton<UIWidgetMaker>.GetInstance().MakeWaitingScreen(false);
			store.StartPurchase(sku);
		}
	}

	private void SendBuyPromoEvent(string sku, string promoId, string promoSource)
	{
		IStore store = Services.GetInstance().GetStore();
		ProductListing listing = store.GetProductListing(sku);
		// The cast drops any fractional part of the price.
		long price = (long)listing.price;
		Services.GetInstance().GetAnalytics().SendEvent("Promo", "PromoBuy:" + promoSource, "PromoBuy:" + promoId, price);
	}

	private void OnPurchaseFailed(string sku)
	{
		// Results for other SKUs, raised on the shared static events, are ignored.
		if (sku != workingSku)
		{
			return;
		}

		workingSku = string.Empty;
		DeregisterCallbacks();
		buyButton.interactable = true;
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
		EventDispatcher.UnlockFreePack();
		StartCoroutine(DelayPurchase());
	}

	IEnumerator DelayPurchase()
	{
		// Real-time waits keep running regardless of Time.timeScale. Audio resumes one second
		// after the Destroy call with the Buy animation name, and destroyEnabled is cleared for
		// that span.
		yield return new WaitForSecondsRealtime(3.0f);

		destroyEnabled = false;

		Destroy(BUY_ANIMATION);
		yield return new WaitForSecondsRealtime(1.0f);
		WwiseEventManager.SendSFXEvent(MUSIC_PACK_OPENING_SPECIAL_STOP, gameObject, false);
		WwiseEventManager.SendSFXEvent(RESUME_ALL, gameObject, false);
		WwiseSetSwitch.pauseCounter--;

		destroyEnabled = true;
	}

	private void RegisterCallbacks()
	{
		PlatformServices.OnPurchaseFailed += OnPurchaseFailed;
		PlatformServices.OnPurchaseSuccess += OnPurchaseSuccess;
	}

	private void DeregisterCallbacks()
	{
		PlatformServices.OnPurchaseFailed -= OnPurchaseFailed;
		PlatformServices.OnPurchaseSuccess -= OnPurchaseSuccess;
	}



	#region Data

	private static void LoadMementoFromStorage()
	{
		IPersistentStorage storage = Services.GetInstance().GetPersistentStorage();
		// A missing key or a different saved version starts a fresh counter at 0 and registers it
		// under SAVE_KEY.
		if (storage.HasKey(SAVE_KEY) && storage.GetKeyVersion(SAVE_KEY) == SAVE_VERSION)
		{
			_memento = storage.Load<Memento>(SAVE_KEY);
		}
		else
		{
			_memento = new Memento();
			storage.Register(SAVE_KEY, _memento, SAVE_VERSION);
		}
	}

	[Serializable]
	public class Memento
	{
		public int callsCounter;
	}

	#endregion
}
