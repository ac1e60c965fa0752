/*
 * Converts one gem type into another: the buyer pays payCount of payGemType and receives count of
 * gemType. purchaseIntent asks the store to consume the payment and activate this product, and
 * Activate then credits the memento and reports the gain to analytics. GetListing exposes both
 * sides: price and currency for the cost, and gainCount and gainType for the reward.
 */
using UnityEngine;

namespace TaldeDex.Internal
{
    class ProductInGameGemPack : IProduct, IRemoteConfigReceiver
    {
    	public string sku;
        public string gemType;
        public int count;
        public string payGemType;
        public int payCount;
        public bool onSale = false;
        public double originalPrice;

        public ProductInGameGemPack(string sku, string gemType, int count, string payGemType, int payCount)
        {
            this.sku = sku;
            this.gemType = gemType;
            this.count = count;
            this.payGemType = payGemType;
            this.payCount = payCount;
        }

        public override string ToString()
        {
            return "[ ProductInGameGemPack sku = " + sku + ", gemType = " + gemType + ", count = " + count + ", payGemType = " + payGemType + ", payCount = " + payCount + " ]";
        }

        public bool UpdateParamFromRemote(string[] path, int idx, System.Object value)
        {
            // Returns false for keys this product doesn't own. Integer keys must arrive as boxed
            // long, because the casts unbox before narrowing to int.
            switch (path[idx])
            {
            case "gem_type": gemType = (string)value; break;
            case "count": count = (int)(long)value; break;
            case "pay_gem_type": payGemType = (string)value; break;
            case "pay_count": payCount = (int)(long)value; break;
            case "sale_price": SetOnSale((int)(long)value); break;
            default: return false;
            }
            return true;
        }

        public void Register(IStoreImpl storeDelegate, Store.Memento memento)
        {
        	memento.CheckGemInit(gemType);
        	// Both gem types are checked, because Activate adds to gems[gemType] and CanPurchase
        	// reads gems[payGemType].
        	memento.CheckGemInit(payGemType);
        }

    	public bool CanPurchase(Store.Memento memento)
        {
        	// Compares the paying gem's balance, cast to int, with the flat payCount; the received
        	// gem type plays no part here.
        	return (int)memento.gems[payGemType] >= payCount;
        }

    	public void Activate(Store.Memento memento, bool active, Analytics analytics)
        {
            // Credits only on a true result, so a failed activation adds no gems and sends no
            // analytics event.
            if(active)
            {
            	memento.gems[gemType] += count;
                // The product type passed along is gemType plus "_pack", so a pack whose gem type
                // is "gold" is reported as "gold_pack".
                analytics.SourceVirtualResource(gemType, count, GetProductType(), GetSku());
            }
        }

        public string GetProductType()
        {
            return gemType + "_pack";
        }

        public string GetSku()
        {
            return sku;
        }

        public void SetReferencePrice(double price)
        {
            // game items cannot have a reference price
        }

        public double GetReferencePrice()
        {
            return 0.0;
        }

        public void SetReferenceCategory(string category)
        {
            // game gems cannot have a category
        }

        public bool purchaseIntent(Store store ,IStoreImpl storeDelegate)
        {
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

            // Only the first sale price applies. The previous payCount is kept in originalPrice
            // for the listing, and count, the amount received, stays unchanged.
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
                gainCount = count,
                gainType = gemType,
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
