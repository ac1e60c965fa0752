/*
 * Runs one store purchase of a currency pack. The constructor resolves the SKU, reads its listing
 * and localizes the dialog texts. Buy then either starts the purchase or explains why it can't.
 * The result handlers are added to the static PlatformServices purchase events only when a
 * purchase starts, and they are removed in either outcome. On success the gain is dispatched and
 * saved, the coin or gem label and currency items are shown, and the caller's success callback
 * runs. On failure a dialog is shown and the failure callback runs.
 */
using UnityEngine;
using System;
using TaldeDex;

public class BuyCurrency
{
	private IStore store;
	
	private UIWidgetMaker widgetMaker;

    private string sku;
    private string currency;
	private string currencyLocalized;
	private string gainType;
	private int gainCount;
	private double priceAmount;

	/// <summary>
	/// Unscaled time of the last accepted Buy click; together with cooldown it throttles repeated
	/// clicks.
	/// </summary>
	private float lastClickTime;
	private float cooldown = 1.0f;

	/// <summary>
	/// Static and shared by every instance, so each constructor call rewrites them with the current
	/// localizer's strings.
	/// </summary>
	static string cantPurchaseText = string.Empty;
	static string failedGemsText = string.Empty;
	static string failedCoinsText = string.Empty;
	static string failedGenericText = string.Empty;
	static string shortOfCurrency = string.Empty;

	private const string CANT_PURCHASE = "CANT_PURCHASE";
	private const string FAILED_GEMS = "FAILED_GEMS";
	private const string FAILED_COINS = "FAILED_COINS";
	private const string FAILED_GENERIC = "FAILED_GENERIC";
	private const string SHORT_OF_CURRENCY = "SHORT_OF_CURRENCY";

	private int zOffset = -50;
	
    private PlatformServices.PurchaseSuccess callbackSuccess;
    private PlatformServices.PurchaseFailed callbackFailed;

	Vector3 positionToStartAnim = Vector3.zero;

	public BuyCurrency(string skuId,Vector3 positionToStartAnim, PlatformServices.PurchaseSuccess callbackSuccess, PlatformServices.PurchaseFailed callbackFailed)
	{
		II18NSupport localizer = Services.GetInstance().GetI18NSupport();
		
		cantPurchaseText = localizer.LocalizeString(CANT_PURCHASE);
		failedGemsText = localizer.LocalizeString(FAILED_GEMS);
		failedCoinsText = localizer.LocalizeString(FAILED_COINS);
		failedGenericText = localizer.LocalizeString(FAILED_GENERIC);
		shortOfCurrency = localizer.LocalizeString(SHORT_OF_CURRENCY);

        this.callbackSuccess = callbackSuccess;
        this.callbackFailed = callbackFailed;
        store = Services.GetInstance().GetStore();
		
        sku = StoreParams.GetSKU(skuId);
        widgetMaker = Singleton<UIWidgetMaker>.GetInstance();
		
        ProductListing productListing = store.GetProductListing(sku);

        currency = productListing.currency;

        // A listing without a currency becomes empty so ToUpper below does not throw.
        if (currency == null) currency = string.Empty;
		
		currencyLocalized = localizer.LocalizeString(currency.ToUpper());
		
        gainType = productListing.gainType;
        gainCount = productListing.gainCount;
        priceAmount = productListing.price;

		this.positionToStartAnim = positionToStartAnim;
	}

	private void RegisterCallbacks()
	{
        PlatformServices.OnPurchaseFailed += new PlatformServices.PurchaseFailed(OnPurchaseFailed);
        PlatformServices.OnPurchaseSuccess += new PlatformServices.PurchaseSuccess(OnPurchaseSuccess);
	}

	private void DeregisterCallbacks()
	{
        PlatformServices.OnPurchaseFailed -= OnPurchaseFailed;
        PlatformServices.OnPurchaseSuccess -= OnPurchaseSuccess;
	}

    public void Buy()
    {
		// Accepts a click only when more than cooldown seconds of unscaled time have passed, so it
		// keeps working while timeScale is 0. E.g. with one accepted at 10.0, a click at 10.6 is
		// dropped and one at 11.2 is accepted.
		if(lastClickTime + cooldown < Time.unscaledTime)
		{
			lastClickTime = Time.unscaledTime;
		}
		else
		{
			return;
		}

		if (store.CanPurchase(sku))
        {
			// Subscribed before StartPurchase so that a result raised while StartPurchase runs is
			// not missed.
			RegisterCallbacks();

			widgetMaker.MakeWaitingScreen ();
			
            store.StartPurchase(sku);
		}
		else
		{
			// Coin and gem packs get the short-of-currency text with the localized currency name
			// filled into its {0} placeholder. Other gain types get the generic text.
			if (gainType == "coins" || gainType == "gems")
			{
				widgetMaker.MakeDialog(string.Format(shortOfCurrency, currencyLocalized));
			}
			else
			{
				widgetMaker.MakeDialog(cantPurchaseText);
			}
		}
    }

	void OnPurchaseFailed(string sku)
	{
        widgetMaker.DestroyWaitingScreen ();

		string failedText = "";

		switch(gainType)
		{
			case "coins":
				failedText = failedCoinsText;
			break;
			
			case "gems":
				failedText = failedGemsText;
			break;
			
			default:
				failedText = failedGenericText;
			break;
		}
		
		widgetMaker.MakeDialog(failedText);

        // Passes on the SKU reported by the event, whose parameter shadows the field.
        callbackFailed(sku);

		DeregisterCallbacks();
	}

    void OnPurchaseSuccess(string sku)
    {
        widgetMaker.DestroyWaitingScreen ();
		
		// Unsubscribes before the effects below, so later purchase events no longer reach this
		// instance.
		DeregisterCallbacks();
		
		EventDispatcher.PurchasedCurrency(gainType, gainCount);
		
		// Any gainType other than "gems" takes the coin path, analytics included.
		if (gainType == "gems")
		{
            EventDispatcher.SaveCurrency();
			
			// The label shows the total minus the gained amount while currency items are spawned
			// at positionToStartAnim.
			GemBag.CurrentGemBag.ShowGemsMinusQuantity(gainCount);

			Singleton<UIWidgetMaker>.GetInstance().MakeCurrencyItemsFromUI(gainCount, positionToStartAnim, UiCurrencyItemsController.CurrencyType.Gems, zOffset);
		}
		else
		{
            EventDispatcher.SaveCurrency();
            CoinBag.CurrentCoinBag.ShowCoinsMinusQuantity(gainCount);

			Singleton<UIWidgetMaker>.GetInstance().MakeCurrencyItemsFromUI (gainCount, positionToStartAnim, UiCurrencyItemsController.CurrencyType.Coins, zOffset);

			// The event value is the price cast to long, which drops the fraction: 4.99 becomes 4.
			string sendString = string.Format("{0} Coins", gainCount);

			// send the analytics
			Services.GetInstance().GetAnalytics().SendEvent(
				"Store", "Coins", sendString, (long) priceAmount);
		}
		
        callbackSuccess(sku);
	}
}
