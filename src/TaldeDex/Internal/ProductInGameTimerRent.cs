/*
 * Rents a named timer from the memento for a gem price. CanPurchase refuses while the timer is
 * already rented and otherwise checks the gem balance. purchaseIntent asks the store to consume
 * payCount of payGemType and activate this product, and Activate then calls Rent on the timer. The
 * price is flat, and a remote sale_price can lower it once.
 */
using UnityEngine;
using TaldeDex;

namespace TaldeDex.Internal
{
    class ProductInGameTimerRent : IProduct, IRemoteConfigReceiver
    {
    	public string sku;
    	public string timer;
        public string payGemType;
        public int payCount;
        public bool onSale = false;
        public double originalPrice;

        public ProductInGameTimerRent(string sku, string timer, string payGemType, int payCount)
        {
            this.sku = sku;
            this.timer = timer;
            this.payGemType = payGemType;
            this.payCount = payCount;
        }

        public override string ToString()
        {
            return "[ ProductInGameTimerRent sku = " + sku + ", timer = " + timer + ", payGemType = " + payGemType + ", payCount = " + payCount + " ]";
        }

        public bool UpdateParamFromRemote(string[] path, int idx, System.Object value)
        {
            // Returns false for keys this product doesn't handle. Numeric values must be boxed
            // long, because the casts unbox before narrowing.
            switch (path[idx])
            {
            case "timer": timer = (string)value; break;
            case "pay_gem_type": payGemType = (string)value; break;
            case "pay_count": payCount = (int)(long)value; break;
            case "sale_price": SetOnSale((int)(long)value); break;
            default: return false;
            }
            return true;
        }

        public void Register(IStoreImpl storeDelegate, Store.Memento memento)
        {
        	memento.CheckTimerInit(timer);
        	// The timer and the pay gem are both checked with the memento, since CanPurchase and
        	// Activate index timers and gems by these names.
        	memento.CheckGemInit(payGemType);
        }

    	public bool CanPurchase(Store.Memento memento)
        {
            // An active rental blocks a new one before the gem balance is even looked at.
            if (memento.timers[timer].IsRented())
            {
                return false;
            }
        	return (int)memento.gems[payGemType] >= payCount;
        }

    	public void Activate(Store.Memento memento, bool active, Analytics analytics)
        {
        	// Calls Rent whatever value active has; the analytics argument is unused here.
        	memento.timers[timer].Rent();
        }

        public string GetProductType()
        {
            return "timer_rent";
        }

        public string GetSku()
        {
            return sku;
        }

        public void SetReferencePrice(double price)
        {
            // timer products cannot have a reference price
        }

        public void SetReferenceCategory(string category)
        {
            // timer products cannot have a reference category
        }

        public double GetReferencePrice()
        {
            return 0.0;
        }

        public bool purchaseIntent(Store store ,IStoreImpl storeDelegate)
        {
            // purchaseIntent itself does not test IsRented; that check exists only in CanPurchase.
            store.ConsumeGemsToActivateProduct(payGemType, payCount, this);
			return true;
        }

        public void UpdateListing(MessageProductListing msg)
        {
            // nothing to do
        }

        public void SetOnSale(double salePrice)
        {
            if (onSale)
            {
                return;
            }

            // Only the first sale price applies. The earlier payCount goes to originalPrice, so
            // the listing can show both the old and the new amount.
            originalPrice = payCount;
            payCount = (int)salePrice;
            onSale = true;
        }

        public ProductListing GetListing()
        {
            return new ProductListing {
                sku = sku,
                displayPrice = payCount.ToString(),
                price = payCount,
                currency = payGemType,
                onSale = onSale,
                originalPrice = originalPrice
            };
        }

        public void ResetPriceFactor(float factor=1.0f) {}

        public float GetPriceFactor()
        {
            return 1;
        }
    }
}
