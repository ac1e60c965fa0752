/*
 * Buys one store product, first topping up its virtual currency when the player holds less than
 * the price. The constructor compares the price with the balance of the product's currency. If the
 * player is short, it builds a CoinsBuyer or GemsBuyer for the missing amount. Buy starts that
 * currency purchase first, and its success handler then starts the ProductBuyer for the product
 * itself. Results reach the caller through the two callbacks given at construction.
 */
using TaldeDex;
using UnityEngine;
using PurchaseSuccess = TaldeDex.PlatformServices.PurchaseSuccess;
using PurchaseFailed = TaldeDex.PlatformServices.PurchaseFailed;

public class BuyProductHandler
{
	public BuyProductHandler(string productSku, PurchaseSuccess callbackSuccess, PurchaseFailed callbackFailed)
	{
		this.store = Services.GetInstance().GetStore();
		this.product = this.store.GetProductListing(productSku);
		this.currency = this.product.currency;
		this.callbackSuccess = callbackSuccess;
		this.callbackFailed = callbackFailed;
		this.workingSku = productSku;
		int vcCount = this.store.GetVCCount(this.product.currency);
		int price = (int)this.product.price;
		// Example: a price of 120 with 80 held leaves 40 missing. Zero or less means the balance
		// covers the price, so no exchange is set up.
		int missingAmount = price - vcCount;
		// Created in every case, because both the direct path and the after-exchange path end by
		// buying the product through it.
		this.productBuyer = new ProductBuyer(productSku, new PurchaseSuccess(this.OnPurchaseSuccess), new PurchaseFailed(this.OnPurchaseFailed), 1);
		if (missingAmount <= 0)
		{
			return;
		}
		this.currencyExchangeRequired = true;
		string currency = this.product.currency;
		// Only "coins" and "gems" get a currency buyer. Any other currency leaves both buyers
		// null, so Buy goes straight to the product.
		if (currency != COINS)
		{
			if (!(currency == GEMS))
			{
				return;
			}
			this.gemsBuyer = new GemsBuyer(missingAmount, new PurchaseSuccess(this.OnBuyCurrencySuccess), new PurchaseFailed(this.OnBuyCurrencyFailed));
			this.gemsGainCount = this.gemsBuyer.gainCount;
			this.monyDisplayPrice = this.gemsBuyer.monyDisplayPrice;
		}
		else
		{
			this.coinsBuyer = new CoinsBuyer(missingAmount, new PurchaseSuccess(this.OnBuyCurrencySuccess), new PurchaseFailed(this.OnBuyCurrencyFailed));
			this.coinsGainCount = this.coinsBuyer.gainCount;
			// A coins shortfall may itself need gems, so the gems gain and money price of that
			// step are exposed for display.
			this.gemsGainCount = this.coinsBuyer.gemsGainCount;
			this.monyDisplayPrice = this.coinsBuyer.monyDisplayPrice;
			this.gemsPrice = (int)this.coinsBuyer.priceInGems;
		}
	}

	public string workingSku { get; private set; }

	public int gemsGainCount { get; private set; }

	public int gemsPrice { get; private set; }

	public int coinsGainCount { get; private set; }

	public string monyDisplayPrice { get; private set; }

	public string currency { get; private set; }

	public bool currencyExchangeRequired { get; private set; }

	/// <summary>
	/// Starts whichever purchase must happen first. When a currency buyer exists, the product
	/// purchase follows from OnBuyCurrencySuccess.
	/// </summary>
	public void Buy()
	{
		if (this.coinsBuyer != null)
		{
			this.coinsBuyer.Buy();
		}
		else if (this.gemsBuyer != null)
		{
			this.gemsBuyer.Buy();
		}
		else
		{
			this.productBuyer.Buy();
		}
	}

	public void SetCurrencyExchangeAnimation(Vector3 iniPos, Vector3 centerPos)
	{
		if (this.coinsBuyer != null)
		{
			this.coinsBuyer.SetCurrencyExchangeAnimation(iniPos, centerPos);
		}
		if (this.gemsBuyer != null)
		{
			this.gemsBuyer.SetCurrencyExchangeAnimation(iniPos, centerPos);
		}
	}

	/// <summary>
	/// Chains the product purchase after the currency top-up. The currency sku passed in is
	/// ignored.
	/// </summary>
	private void OnBuyCurrencySuccess(string sku)
	{
		this.productBuyer.Buy();
	}

	private void OnBuyCurrencyFailed(string sku)
	{
		// Reports the failure under the product's sku rather than the currency's, so the caller
		// sees a single identity.
		if (this.callbackFailed != null)
		{
			this.callbackFailed(this.product.sku);
		}
	}

	private void OnPurchaseSuccess(string sku)
	{
		// Results for other skus are ignored.
		if (sku != this.product.sku)
		{
			return;
		}
		if (this.callbackSuccess != null)
		{
			this.callbackSuccess(sku);
		}
	}

	private void OnPurchaseFailed(string sku)
	{
		if (sku != this.product.sku)
		{
			return;
		}
		if (this.callbackFailed != null)
		{
			this.callbackFailed(sku);
		}
	}

	private IStore store;

	private UIWidgetMaker widgetMaker;

	private ProductListing product;

	private PurchaseSuccess callbackSuccess;

	private PurchaseFailed callbackFailed;

	private ProductBuyer productBuyer;

	private CoinsBuyer coinsBuyer;

	private GemsBuyer gemsBuyer;

	public const string BUY_ERROR_MESSAGE = "BUY_ERROR_MESSAGE";

	private const string GEMS = "gems";

	private const string COINS = "coins";
}
