/*
 * Prices a repeatable boost in gems whose cost grows with each activation. CanPurchase and
 * purchaseIntent both use CalcPayCount(): one compares it with the memento balance, the other asks
 * the store to consume that many gems of payGemType. Each Activate raises priceFactor by
 * priceIncrementFactor, so the next quote is higher. ResetPriceFactor and GetPriceFactor let
 * callers restore or read the multiplier.
 */
using UnityEngine;

namespace TaldeDex.Internal
{
    class ProductInGameBoost : IProduct, IRemoteConfigReceiver
    {
    	public string sku;
        public string payGemType;
        public int payCount;
        public bool onSale = false;
        public double originalPrice;
        public float priceIncrementFactor;

        /// <summary>
        /// Multiplier applied to payCount in CalcPayCount; it starts at 1, so the first purchase
        /// costs exactly payCount.
        /// </summary>
        float priceFactor = 1.0f;

        public ProductInGameBoost(string sku, string payGemType, int payCount, float priceIncrementFactor)
        {
            this.sku = sku;
            this.payGemType = payGemType;
            this.payCount = payCount;
            this.priceIncrementFactor = priceIncrementFactor;
        }

        public override string ToString()
        {
            return "[ ProductInGameBoost sku = " + sku + ", payGemType = " + payGemType + ", payCount = " + payCount + " ]";
        }

        public bool UpdateParamFromRemote(string[] path, int idx, System.Object value)
        {
            switch (path[idx])
            {
            case "pay_gem_type": payGemType = (string)value; break;
            // Numbers must arrive as boxed long, or boxed double for the factor, because the casts
            // unbox before narrowing. A pay_count applied after sale_price overwrites the sale
            // amount while onSale stays true.
            case "pay_count": payCount = (int)(long)value; break;
            case "sale_price": SetOnSale((int)(long)value); break;
            case "price_increment_factor": priceIncrementFactor = (float)(double)value; break;
            default: return false;
            }
            return true;
        }

        public void Register(IStoreImpl storeDelegate, Store.Memento memento)
        {
        	memento.CheckGemInit(payGemType);
        }

    	public bool CanPurchase(Store.Memento memento)
        {
        	return (int)memento.gems[payGemType] >= CalcPayCount();
        }

    	public void Activate(Store.Memento memento, bool active, Analytics analytics)
        {
            // Raises the price whatever value active has, and nothing else changes. Example:
            // payCount 10 with increment 0.5 gives costs 10, 15 and 20 over the first three
            // purchases.
            priceFactor += priceIncrementFactor;
        }

        public string GetProductType()
        {
            return "boost";
        }

        public string GetSku()
        {
            return sku;
        }

        public void SetReferencePrice(double price)
        {
            // boosts cannot have a reference price
        }

        public void SetReferenceCategory(string category)
        {
            // boosts cannot have a reference category
        }

        public double GetReferencePrice()
        {
            // boosts cannot have a reference price
            return 0.0;
        }

        public bool purchaseIntent(Store store ,IStoreImpl storeDelegate)
        {
            store.ConsumeGemsToActivateProduct(payGemType, CalcPayCount(), this);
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

            // Runs once, because the onSale guard above ignores later sale prices. originalPrice
            // keeps the base payCount before the sale, without priceFactor applied.
            originalPrice = payCount;
            payCount = (int)salePrice;
            onSale = true;
        }

        public ProductListing GetListing()
        {
            var ret = new ProductListing();
            ret.sku = sku;
            ret.price = CalcPayCount();
            ret.displayPrice = ret.price.ToString();
            ret.currency = payGemType;
            ret.onSale = onSale;
            ret.originalPrice = originalPrice;
            return ret;
        }

        int CalcPayCount()
        {
            // Rounds up, so a fractional cost charges the next whole gem: payCount 10 with
            // priceFactor 1.25 gives 12.5, quoted as 13.
            return Mathf.CeilToInt(payCount * priceFactor);
        }

        public void ResetPriceFactor(float factor=1.0f)
        {
            priceFactor = factor;
        }

        public float GetPriceFactor()
        {
            return priceFactor;
        }
    }
}
