/*
 * Buys a requested number of coins by purchasing a fixed coins pack with gems, buying gems first
 * when the gem balance cannot cover the cost. The constructor works out how many packs are needed
 * and their total gem price. Buy runs the gems purchase first if one was set up, and its success
 * starts the coin packs. On coin success the class records the currency and optionally plays a
 * fly-in animation with the screen locked. Only after that does it report success as "coins".
 */
using TaldeDex;
using UnityEngine;
using PurchaseSuccess = TaldeDex.PlatformServices.PurchaseSuccess;
using PurchaseFailed = TaldeDex.PlatformServices.PurchaseFailed;

public class CoinsBuyer
{
	public CoinsBuyer(int coinsAmount, PurchaseSuccess success, PurchaseFailed failed)
	{
		this.successCallback = success;
		this.failedCallback = failed;
		IStore store = Services.GetInstance().GetStore();
		this.coinsToBuy = coinsAmount;
		// With zero or less to buy nothing is set up, and Buy reports success straight away.
		if (this.coinsToBuy <= 0)
		{
			return;
		}
		this.coinsSku = StoreParams.GetSKU(COINS_PRODUCT_SKU_ID);
		ProductListing productListing = store.GetProductListing(this.coinsSku);
		// Rounds up so the packs cover the full amount. Example: 250 coins with a 100-coin pack
		// gives 3 packs, costing 3 times the pack's gem price.
		this.neededExchanges = Mathf.CeilToInt((float)this.coinsToBuy / (float)productListing.gainCount);
		this.priceInGems = this.neededExchanges * productListing.price;
		int vccount = store.GetVCCount(GEMS);
		this.coinsBuyer = new ProductBuyer(this.coinsSku, new PurchaseSuccess(this.OnPurchaseSuccess), new PurchaseFailed(this.OnPurchaseFailed), this.neededExchanges);
		// This is the total coins the packs give, which can exceed coinsToBuy.
		this.gainCount = this.coinsBuyer.gainCount;
		if (this.priceInGems > (float)vccount)
		{
			// Example: 3 packs at 10 gems each cost 30 gems, so holding 12 gems leaves 18 to buy.
			int gemsAmount = (int)this.priceInGems - vccount;
			this.gemsBuyer = new GemsBuyer(gemsAmount, new PurchaseSuccess(this.OnBuyGemsSuccess), new PurchaseFailed(this.OnBuyGemsFailed));
			this.gemsGainCount = this.gemsBuyer.gainCount;
			this.monyDisplayPrice = this.gemsBuyer.monyDisplayPrice;
		}
	}

	public double priceInGems { get; private set; }

	public int gainCount { get; private set; }

	public int gemsGainCount { get; private set; }

	public string monyDisplayPrice { get; private set; }

	private void OnBuyGemsSuccess(string sku)
	{
		// GemsBuyer always reports "gems", so this filter passes only that value.
		if (sku != GEMS)
		{
			return;
		}
		this.coinsBuyer.Buy();
	}

	private void OnBuyGemsFailed(string sku)
	{
		if (sku != GEMS)
		{
			return;
		}
		if (this.failedCallback != null)
		{
			// Failure is reported as "coins" even though the gems step failed, so callers see one
			// currency.
			this.failedCallback(COINS);
		}
	}

	public void Buy()
	{
		// Order matters: gems are bought first, and the coin packs then follow from
		// OnBuyGemsSuccess.
		if (this.gemsBuyer != null)
		{
			this.gemsBuyer.Buy();
		}
		else if (this.coinsToBuy > 0)
		{
			this.coinsBuyer.Buy();
		}
		else if (this.successCallback != null)
		{
			this.successCallback(COINS);
		}
	}

	public void SetCurrencyExchangeAnimation(Vector3 iniPos, Vector3 centerPos)
	{
		this.showCurrencyExchangeAnimation = true;
		this.currencyExchangeIniPos = iniPos;
		this.currencyExchangeAnimCenter = centerPos;
		if (this.gemsBuyer != null)
		{
			this.gemsBuyer.SetCurrencyExchangeAnimation(iniPos, centerPos);
		}
	}

	private void OnPurchaseSuccess(string sku)
	{
		if (sku != this.coinsSku)
		{
			return;
		}
		EventDispatcher.PurchasedCurrency(COINS, this.coinsBuyer.gainCount);
		EventDispatcher.SaveCurrency();
		CoinBag.CurrentCoinBag.ShowCoinsMinusQuantity(this.coinsBuyer.gainCount);
		// With the animation on, success is reported only after the coroutine ends, so the caller
		// resumes after the effect.
		if (this.showCurrencyExchangeAnimation)
		{
			float dur = UIWidgetMaker.GetInstance().MakeCurrencyItemsFromUI(this.coinsBuyer.gainCount, this.currencyExchangeAnimCenter, UiCurrencyItemsController.CurrencyType.Coins, 0f);
			UIWidgetMaker.GetInstance().StartCoroutine(this.WaitForUIAnim(dur));
		}
		else if (this.successCallback != null)
		{
			this.successCallback(COINS);
		}
	}

	/// <summary>
	/// Locks the UI for the animation length using realtime waiting, so a paused time scale does
	/// not stall it. It then unlocks the UI and reports success.
	/// </summary>
	private System.Collections.IEnumerator WaitForUIAnim(float dur)
	{
		UIWidgetMaker.GetInstance().LockScreen(true, UIWidgetMaker.Order.UiFx);
		yield return new WaitForSecondsRealtime(dur);
		UIWidgetMaker.GetInstance().LockScreen(false, UIWidgetMaker.Order.UiFx);
		if (this.successCallback != null)
		{
			this.successCallback(COINS);
		}
		yield break;
	}

	private void OnPurchaseFailed(string sku)
	{
		if (sku != this.coinsSku)
		{
			return;
		}
		if (this.failedCallback != null)
		{
			this.failedCallback(COINS);
		}
	}

	private const string GEMS = "gems";

	private PurchaseSuccess successCallback;

	private PurchaseFailed failedCallback;

	private int coinsToBuy;

	private const string COINS = "coins";

	private int neededExchanges;

	private string coinsSku = string.Empty;

	private ProductBuyer coinsBuyer;

	private GemsBuyer gemsBuyer;

	private bool showCurrencyExchangeAnimation;

	private Vector3 currencyExchangeAnimCenter = Vector3.zero;

	private Vector3 currencyExchangeIniPos = Vector3.zero;

	private const string COINS_PRODUCT_SKU_ID = "coinsPack1";
}
