/*
 * Buys one store sku a given number of times and reports the result once. Buy checks that the
 * store can sell it, shows a waiting screen, subscribes to the platform's global purchase events
 * and starts one purchase per unit. Handlers ignore other skus. Success waits until every unit has
 * succeeded. The first failure ends the batch, shows a localized error dialog and reports failure.
 */
using TaldeDex;
using PurchaseSuccess = TaldeDex.PlatformServices.PurchaseSuccess;
using PurchaseFailed = TaldeDex.PlatformServices.PurchaseFailed;

public class ProductBuyer
{
	public ProductBuyer(string sku, PurchaseSuccess successCallback, PurchaseFailed failedCallback, int amount = 1)
	{
		this.successCallback = successCallback;
		this.failedCallback = failedCallback;
		this.sku = sku;
		this.amount = amount;
		this.transactionsSuccess = 0;
		this.completed = false;
		this.product = Services.GetInstance().GetStore().GetProductListing(sku);
		// This is the total gain across all units. Example: a 100-coin pack bought 3 times gives
		// 300.
		this.gainCount = this.product.gainCount * amount;
		this.displayPrice = this.product.displayPrice;
	}

	public string sku { get; private set; }

	public string displayPrice { get; private set; }

	public bool completed { get; private set; }

	public int gainCount { get; private set; }

	public void Buy()
	{
		IStore store = Services.GetInstance().GetStore();
		// When the store refuses, no events are subscribed and failure is reported at once.
		if (store.CanPurchase(this.sku))
		{
			UIWidgetMaker.GetInstance().MakeWaitingScreen(false);
			// Subscribing before starting the purchases means no result is missed.
			this.PrepareTransactions(this.sku);
			for (int i = 0; i < this.amount; i++)
			{
				store.StartPurchase(this.sku);
			}
		}
		else if (this.failedCallback != null)
		{
			this.failedCallback(this.sku);
		}
	}

	private void PrepareTransactions(string sku)
	{
		PlatformServices.OnPurchaseSuccess += this.OnPurchaseSuccess;
		PlatformServices.OnPurchaseFailed += this.OnPurchaseFailed;
	}

	private void FinishTransactions()
	{
		EventDispatcher.CurrencySpent();
		// Unsubscribing stops this instance from reacting to later purchases of the same sku.
		PlatformServices.OnPurchaseSuccess -= this.OnPurchaseSuccess;
		PlatformServices.OnPurchaseFailed -= this.OnPurchaseFailed;
	}

	private void OnPurchaseSuccess(string sku)
	{
		if (sku != this.sku)
		{
			return;
		}
		this.transactionsSuccess++;
		// Only this sku's successes are counted, and the batch completes when the count reaches
		// amount.
		if (this.transactionsSuccess >= this.amount)
		{
			this.completed = true;
			this.FinishTransactions();
			UIWidgetMaker.GetInstance().DestroyWaitingScreen();
			if (this.successCallback != null)
			{
				this.successCallback(sku);
			}
		}
	}

	private void OnPurchaseFailed(string sku)
	{
		if (sku != this.sku)
		{
			return;
		}
		this.FinishTransactions();
		UIWidgetMaker.GetInstance().DestroyWaitingScreen();
		string msg = Services.GetInstance().GetI18NSupport().LocalizeString("BUY_ERROR_MESSAGE");
		UIWidgetMaker.GetInstance().MakeDialog(msg, null, false);
		if (this.failedCallback != null)
		{
			this.failedCallback(sku);
		}
	}

	private int transactionsSuccess;

	private int amount = 1;

	private PurchaseSuccess successCallback;

	private PurchaseFailed failedCallback;

	private ProductListing product;
}
