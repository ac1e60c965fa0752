/*
 * Shop button that cycles through a serialized list of currency packs and buys the one currently
 * shown. Start resolves every SKU id, localizes the dialog texts and shows the first pack.
 * NextProduct advances with wraparound and refreshes the gain label and price text. It also
 * refreshes the cached listing fields that Buy and the result handlers read. Buy throttles clicks,
 * then either starts a purchase with its handlers subscribed to the static PlatformServices events
 * or shows a dialog. The handlers drive the Animator's Buying, Failed and Bought triggers. On
 * success they also dispatch and save the gain and spawn currency items from the button's
 * position.
 */
using UnityEngine;
using System;
using TaldeDex;
using UnityEngine.UI;

public class BuyCurrencyButton : MonoBehaviour 
{
	/// <summary>
	/// Designer-facing ids that are mapped to store SKUs in Start. There must be at least one
	/// entry, since index 0 is read at startup.
	/// </summary>
	[SerializeField] private string[] skuIds;

    [SerializeField] private Text label;
    [SerializeField] private Text price;

    [SerializeField] private Sprite coinIcon;
    [SerializeField] private Sprite gemIcon;
    [SerializeField] private Sprite nullIcon;

    [SerializeField] private Animator animator;

	private IStore store;
	
	private UIWidgetMaker widgetMaker;

    /// <summary>
    /// Store SKUs parallel to skuIds and indexed by currentSkuIdx.
    /// </summary>
    private string[] skus;
    private string currency;
    private string currencyLocalized;
    private string gainType;
    private int gainCount;
    private double priceAmount;

	/// <summary>
	/// Static and shared by all buttons; each Start rewrites them.
	/// </summary>
	static string cantPurchaseText = string.Empty;
	static string failedGemsText = string.Empty;
	static string failedCoinsText = string.Empty;
	static string failedGenericText = string.Empty;
	static string shortOfCurrency = string.Empty;

    private int currentSkuIdx = 0;

	private float lastClickTime;
	[SerializeField] private float zOffset = -1f;
	[SerializeField] private float cooldown = 1.0f;

	private const string CANT_PURCHASE = "CANT_PURCHASE";
	private const string FAILED_GEMS = "FAILED_GEMS";
	private const string FAILED_COINS = "FAILED_COINS";
	private const string FAILED_GENERIC = "FAILED_GENERIC";
	private const string SHORT_OF_CURRENCY = "SHORT_OF_CURRENCY";
	II18NSupport localizer;

	void Start()
	{
		localizer = Services.GetInstance().GetI18NSupport();
		
		cantPurchaseText = localizer.LocalizeString(CANT_PURCHASE);
		failedGemsText = localizer.LocalizeString(FAILED_GEMS);
		failedCoinsText = localizer.LocalizeString(FAILED_COINS);
		failedGenericText = localizer.LocalizeString(FAILED_GENERIC);
		shortOfCurrency = localizer.LocalizeString(SHORT_OF_CURRENCY);

        store = Services.GetInstance().GetStore();

        skus = new string[skuIds.Length];

        for (int i = 0; i < skuIds.Length; ++i)
        {
            skus[i] = StoreParams.GetSKU(skuIds[i]);
        }

        widgetMaker = Singleton<UIWidgetMaker>.GetInstance();
        
        // Shows the pack at index 0 without advancing.
        NextProduct(true);
	}

    /// <summary>
    /// Parameterless entry point that advances to the next pack.
    /// </summary>
    public void NextProduct()
    {
        NextProduct(false);
    }

    /// <summary>
    /// Reads the listing for the current index and caches the currency, gain and price that Buy and
    /// the result handlers use. With updateOnly false the index advances first and wraps: with
    /// three ids, index 2 becomes 0.
    /// </summary>
    void NextProduct(bool updateOnly = false)
    {
        if(!updateOnly)
        {
            ++currentSkuIdx;

            if(currentSkuIdx >= skuIds.Length)
            {
                currentSkuIdx = 0;
            }
        }

        ProductListing productListing = store.GetProductListing(skus[currentSkuIdx]);

        currency = productListing.currency;

        // Empty instead of null so ToUpper does not throw.
        if (currency == null)
        {
            currency = string.Empty;
        }

        currencyLocalized = localizer.LocalizeString(currency.ToUpper());

        gainType = productListing.gainType;
        gainCount = productListing.gainCount;
        priceAmount = productListing.price;

        // Digit-grouped gain: 12500 becomes "12,500" in cultures that use commas, and a gain of 0
        // formats as an empty string.
        label.text = string.Format("{0:#,#}", productListing.gainCount);
        price.text = productListing.displayPrice;
    }

    void RegisterCallbacks()
    {
        PlatformServices.OnPurchaseFailed += new PlatformServices.PurchaseFailed(OnPurchaseFailed);
        PlatformServices.OnPurchaseSuccess += new PlatformServices.PurchaseSuccess(OnPurchaseSuccess);
    }

    void DeregisterCallbacks()
    {
        PlatformServices.OnPurchaseFailed -= OnPurchaseFailed;
        PlatformServices.OnPurchaseSuccess -= OnPurchaseSuccess;
    }

    public void Buy()
    {
		// Drops clicks made within cooldown seconds of unscaled time after the last accepted one,
		// so it also works while timeScale is 0.
		if(lastClickTime + cooldown < Time.unscaledTime)
		{
			lastClickTime = Time.unscaledTime;
		}
		else
		{
			return;
		}

		// The handlers act on the gain fields cached by the last NextProduct call, not on the SKU
		// passed to them.
		if (store.CanPurchase(skus[currentSkuIdx]))
        {
			animator.SetTrigger("Buying");

            RegisterCallbacks();

            widgetMaker.MakeWaitingScreen();

            store.StartPurchase(skus[currentSkuIdx]);
		}
		else
		{
			// Coin and gem packs get the short-of-currency text with the localized currency name
			// in {0}; other types get the generic text.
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
		animator.SetTrigger("Failed");
		
		widgetMaker.DestroyWaitingScreen();

        string failedText = "";

        // Unknown gain types fall through to the generic failure text.
        switch (gainType)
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

        DeregisterCallbacks();
    }

    void OnPurchaseSuccess(string sku)
    {
        widgetMaker.DestroyWaitingScreen();

        // Unsubscribes first so later purchase events no longer reach this button.
        DeregisterCallbacks();

		animator.SetTrigger("Bought");

        EventDispatcher.PurchasedCurrency(gainType, gainCount);

        // Every gainType other than "gems" takes the coin path.
        if (gainType == "gems")
        {
            EventDispatcher.SaveCurrency();

            // The label shows the total minus the gain while the items are spawned at the button's
            // position.
            GemBag.CurrentGemBag.ShowGemsMinusQuantity(gainCount);

			Singleton<UIWidgetMaker>.GetInstance().MakeCurrencyItemsFromUI(gainCount, transform.position, UiCurrencyItemsController.CurrencyType.Gems, zOffset);
        }
        else
        {
            EventDispatcher.SaveCurrency();
            CoinBag.CurrentCoinBag.ShowCoinsMinusQuantity(gainCount);

			Singleton<UIWidgetMaker>.GetInstance().MakeCurrencyItemsFromUI(gainCount, transform.position, UiCurrencyItemsController.CurrencyType.Coins, zOffset);

			// The analytics value is the price cast to long, dropping the fraction: 4.99 becomes
			// 4.
			string sendString = string.Format("{0} Coins", gainCount);

			// send the analytics
			Services.GetInstance().GetAnalytics().SendEvent(
				"Store", "Coins", sendString, (long) priceAmount);
        }
    }
}
