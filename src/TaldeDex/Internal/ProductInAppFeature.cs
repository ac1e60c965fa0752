/*
 * Describes a feature unlocked through the platform store rather than with gems: purchaseIntent
 * hands the sku to the store delegate, and Activate writes the purchase result into the memento's
 * feature flags. Price data comes from two sources: remote config sets referencePrice, while
 * UpdateListing copies the store's price, display text, category and currency. GetListing combines
 * both into a ProductListing that is never on sale.
 */
using UnityEngine;

namespace TaldeDex.Internal
{
    class ProductInAppFeature : IProduct, IRemoteConfigReceiver
    {
    	public string sku;
        public string feature;
        /// <summary>
        /// Starts at 0 and changes only through the remote "price" key or SetReferencePrice; it is
        /// separate from price, which UpdateListing takes from the store listing.
        /// </summary>
        public double referencePrice = 0;
        public string displayPrice;
        public double price;
    	public string category;
        public string currency;

        public ProductInAppFeature(string sku, string feature)
        {
            this.sku = sku;
            this.feature = feature;
        }

        public override string ToString()
        {
            return "[ ProductInAppFeature sku = " + sku + ", feature = " + feature + ", referencePrice = " + referencePrice + " ]";
        }

        public bool UpdateParamFromRemote(string[] path, int idx, System.Object value)
        {
            // path[idx] is the key at this product's level, and returning false leaves unknown
            // keys to the caller. The casts unbox directly, so "price" must arrive as a boxed
            // double; a boxed long would throw InvalidCastException.
            switch (path[idx])
            {
            case "price": referencePrice = (double)value; break;
            case "feature": feature = (string)value; break;
            default: return false;
            }
            return true;
        }

        public void Register(IStoreImpl storeDelegate, Store.Memento memento)
        {
            storeDelegate.RegisterProduct(sku, false);
        	// Lets the memento check the feature key at registration; Activate later writes
        	// memento.features[feature] under the same name.
        	memento.CheckFeatureInit(feature);
        }

    	public bool CanPurchase(Store.Memento memento)
        {
        	return true;
        }

    	public void Activate(Store.Memento memento, bool active, Analytics analytics)
        {
        	// Stores the flag as passed, so a false result clears a feature that was set before;
        	// the analytics argument is not used here.
        	memento.features[feature] = active;
        }

        public string GetProductType()
        {
            return "feature";
        }

        public string GetSku()
        {
            return sku;
        }

        public string GetCategory()
        {
            return category;
        }

        public void SetReferencePrice(double price)
        {
            referencePrice = price;
        }

        public void SetReferenceCategory(string category)
        {
            this.category = category;
        }

        public double GetReferencePrice()
        {
            return referencePrice;
        }

        public bool purchaseIntent(Store store, IStoreImpl storeDelegate)
        {
			storeDelegate.StartPurchase(sku);
			return true;
        }

        public void UpdateListing(MessageProductListing msg)
        {
            displayPrice = msg.displayPrice;
            price = msg.price;
            category = msg.category;
            currency = msg.currency;
        }

        public void SetOnSale(double salePrice)
        {
            // in app features cannot be on sale
        }

        public ProductListing GetListing()
        {
            return new ProductListing {
                sku = sku,
                displayPrice = displayPrice,
                price = price,
                category = category,
                currency = currency,
                onSale = false,
                referencePrice = referencePrice
            };
        }

        public void ResetPriceFactor(float factor=1.0f) {}

        public float GetPriceFactor()
        {
            return 1;
        }
    }
}
