/*
 * Buys gems for a requested amount with real money by choosing one gems pack from a fixed list.
 * The constructor resolves each pack's sku and gain, then picks the first pack that gives at least
 * the amount, or the last pack if none does. Buy starts that single purchase. Success records the
 * gems, optionally animates them, and reports "gems". Failure also reports "gems".
 */
using TaldeDex;
using UnityEngine;
using PurchaseSuccess = TaldeDex.PlatformServices.PurchaseSuccess;
using PurchaseFailed = TaldeDex.PlatformServices.PurchaseFailed;

public class GemsBuyer
{
	public GemsBuyer(int gemsAmount, PurchaseSuccess success, PurchaseFailed failed)
	{
		this.successCallback = success;
		this.failedCallback = failed;
		IStore store = Services.GetInstance().GetStore();
		this.gemsToBuy = gemsAmount;
		// When nothing is needed, gemsBuyer stays null, and Buy must take the direct success
		// branch.
		if (this.gemsToBuy <= 0)
		{
			return;
		}
		this.gemsSku = new string[GemsBuyer.gemsSkuIds.Length];
		for (int i = 0; i < GemsBuyer.gemsSkuIds.Length; i++)
		{
			this.gemsSku[i] = StoreParams.GetSKU(GemsBuyer.gemsSkuIds[i]);
		}
		int[] packGains = new int[this.gemsSku.Length];
		for (int j = 0; j < this.gemsSku.Length; j++)
		{
			ProductListing productListing = store.GetProductListing(this.gemsSku[j]);
			packGains[j] = productListing.gainCount;
		}
		for (int k = 0; k < this.gemsSku.Length; k++)
		{
			// The first match in list order wins. Example: needing 150 with gains of 100 then 500
			// picks the second pack. The last pack is the fallback even if it gives fewer than
			// needed.
			if (k == this.gemsSku.Length - 1 || packGains[k] >= this.gemsToBuy)
			{
				this.gemsBuyer = new ProductBuyer(this.gemsSku[k], new PurchaseSuccess(this.OnPurchaseSuccess), new PurchaseFailed(this.OnPurchaseFailed), 1);
				break;
			}
		}
		this.gainCount = this.gemsBuyer.gainCount;
		this.monyDisplayPrice = this.gemsBuyer.displayPrice;
	}

	public double priceInMony { get; private set; }

	public int gainCount { get; private set; }

	public string monyDisplayPrice { get; private set; }

	public void Buy()
	{
		if (this.gemsToBuy > 0)
		{
			this.gemsBuyer.Buy();
		}
		else if (this.successCallback != null)
		{
			this.successCallback(GEMS);
		}
	}

	public void SetCurrencyExchangeAnimation(Vector3 iniPos, Vector3 centerPos)
	{
		this.showCurrencyExchangeAnimation = true;
		this.currencyExchangeIniPos = iniPos;
		this.currencyExchangeAnimCenter = centerPos;
	}

	private void OnPurchaseSuccess(string sku)
	{
		// Uses the pack's gain, not gemsToBuy, because a whole pack is bought.
		int gainCount = this.gemsBuyer.gainCount;
		EventDispatcher.PurchasedCurrency(GEMS, gainCount);
		EventDispatcher.SaveCurrency();
		GemBag.CurrentGemBag.ShowGemsMinusQuantity(gainCount);
		if (this.showCurrencyExchangeAnimation)
		{
			float dur = UIWidgetMaker.GetInstance().MakeCurrencyItemsFromUI(gainCount, this.currencyExchangeAnimCenter, UiCurrencyItemsController.CurrencyType.Gems, 0f);
			UIWidgetMaker.GetInstance().StartCoroutine(this.WaitForUIAnim(dur));
		}
		else if (this.successCallback != null)
		{
			this.successCallback(GEMS);
		}
	}

	private System.Collections.IEnumerator WaitForUIAnim(float dur)
	{
		UIWidgetMaker.GetInstance().LockScreen(true, UIWidgetMaker.Order.UiFx);
		yield return new WaitForSecondsRealtime(dur);
		UIWidgetMaker.GetInstance().LockScreen(false, UIWidgetMaker.Order.UiFx);
		if (this.successCallback != null)
		{
			this.successCallback(GEMS);
		}
		yield break;
	}

	/// <summary>
	/// There is no sku check here, because ProductBuyer calls back only for its own sku.
	/// </summary>
	private void OnPurchaseFailed(string sku)
	{
		if (this.failedCallback != null)
		{
			this.failedCallback(GEMS);
		}
	}

	/// <summary>
	/// These ids are turned into store skus through StoreParams.GetSKU, in this order.
	/// </summary>
	private static readonly string[] gemsSkuIds = new string[]
	{
		"gemsPack1",
		"gemsPack2",
		"gemsPack3",
		"gemsPack4",
		"gemsPack5"
	};

	private const string GEMS = "gems";

	private string[] gemsSku;

	private PurchaseSuccess successCallback;

	private PurchaseFailed failedCallback;

	private int gemsToBuy;

	private ProductBuyer gemsBuyer;

	private bool showCurrencyExchangeAnimation;

	private Vector3 currencyExchangeAnimCenter = Vector3.zero;

	private Vector3 currencyExchangeIniPos = Vector3.zero;
}
