/*
 * Sells a one-time feature unlock paid for with gems. purchaseIntent refuses when the store
 * reports the feature already active. Otherwise it asks the store to consume payCount gems and
 * activate this product, and Activate then writes the flag into memento.features. The price is the
 * flat payCount, which a remote sale_price can lower once, keeping the previous amount in
 * originalPrice.
 */
using UnityEngine;

namespace TaldeDex.Internal
{
    class ProductInGameFeature : IProduct, IRemoteConfigReceiver
    {
    	public string sku;
    	public string feature;
        public string payGemType;
        public int payCount;
        public bool onSale = false;
        public double originalPrice;

        public ProductInGameFeature(string sku, string feature, string payGemType, int payCount)
        {
            this.sku = sku;
            this.feature = feature;
            this.payGemType = payGemType;
            this.payCount = payCount;
        }

        public override string ToString()
        {
            return "[ ProductInGameFeature sku = " + sku + ", feature = " + feature + ", payGemType = " + payGemType + ", payCount = " + payCount + " ]";
        }

        public bool UpdateParamFromRemote(string[] path, int idx, System.Object value)
        {
            // Unknown keys return false for the caller to handle. pay_count and sale_price must
            // arrive as boxed long values, since the casts unbox before narrowing to int.
            switch (path[idx])
            {
            case "feature": feature = (string)value; break;
            case "pay_gem_type": payGemType = (string)value; break;
            case "pay_count": payCount = (int)(long)value; break;
            case "sale_price": SetOnSale((int)(long)value); break;
            default: return false;
            }
            return true;
        }

        public void Register(IStoreImpl storeDelegate, Store.Memento memento)
        {
        	memento.CheckFeatureInit(feature);
        	// Both the feature key and the pay gem type are checked with the memento, because
        	// Activate indexes features and CanPurchase indexes gems by these names.
        	memento.CheckGemInit(payGemType);
        }

    	public bool CanPurchase(Store.Memento memento)
        {
        	// Checks only the balance; the already-active case is handled separately in
        	// purchaseIntent. Example: 30 gems against payCount 25 returns true.
        	return (int)memento.gems[payGemType] >= payCount;
        }

    	public void Activate(Store.Memento memento, bool active, Analytics analytics)
        {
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

        public void SetReferencePrice(double price)
        {
            // in game items cannot have a reference price
        }

        public void SetReferenceCategory(string category)
        {
            // in game items cannot have a reference category
        }

        public double GetReferencePrice()
        {
            return 0.0;
        }

        public bool purchaseIntent(Store store, IStoreImpl storeDelegate)
        {
            // Returning false here skips the gem charge, so asking to buy an owned feature through
            // this path costs nothing.
            if (store.IsFeatureActive(feature))
            {
                return false;
            }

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

            // Runs once, since later sale prices are ignored while onSale is true. Example:
            // payCount 40 and sale 25 leave originalPrice 40 and payCount 25, and the listing
            // shows 25.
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
