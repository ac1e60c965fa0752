using UnityEngine;

namespace TaldeDex.Internal
{
    /// <summary>
    /// Item paid with gems or coins and kept in the memento's inventory under its own sku; each
    /// purchase adds one. The price grows with the items owned: payCount * (1 + factor * owned),
    /// so with payCount 100 and factor 0.5 the prices run 100, 150, 200 and so on.
    /// </summary>
    class ProductInGameInventory : IProduct, IRemoteConfigReceiver
    {
        public string sku;
        public string payGemType;
        public int payCount;
        public float priceIncrementFactor;
        public bool onSale = false;
        public double originalPrice;

        Store.Memento memento;

        public ProductInGameInventory(string sku, string payGemType, int payCount, float priceIncrementFactor)
        {
            this.sku = sku;
            this.payGemType = payGemType;
            this.payCount = payCount;
            this.priceIncrementFactor = priceIncrementFactor;
        }

        public bool UpdateParamFromRemote(string[] path, int idx, System.Object value)
        {
            switch (path[idx])
            {
            case "pay_gem_type": payGemType = (string)value; break;
            case "pay_count": payCount = (int)(long)value; break;
            case "sale_price": SetOnSale((int)(long)value); break;
            case "price_increment_factor": priceIncrementFactor = (float)(double)value; break;
            default: return false;
            }
            return true;
        }

        /// <summary>
        /// The memento is kept for the listing, whose price depends on the items owned.
        /// </summary>
        public void Register(IStoreImpl storeDelegate, Store.Memento memento)
        {
            this.memento = memento;
            memento.CheckGemInit(payGemType);
        }

        public bool CanPurchase(Store.Memento memento)
        {
            return (int)memento.gems[payGemType] >= CalcPayCount(memento);
        }

        public void Activate(Store.Memento memento, bool active, Analytics analytics)
        {
            if (active)
                memento.AddInventory(sku, 1);
        }

        public string GetProductType()
        {
            return "inventory";
        }

        public string GetSku()
        {
            return sku;
        }

        public void SetReferencePrice(double price)
        {
            // game items cannot have a reference price
        }

        public void SetReferenceCategory(string category)
        {
            // game items cannot have a reference category
        }

        public bool purchaseIntent(Store store, IStoreImpl storeDelegate)
        {
            store.ConsumeGemsToActivateProduct(payGemType, CalcPayCount(memento), this);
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

            originalPrice = payCount;
            payCount = (int)salePrice;
            onSale = true;
        }

        public ProductListing GetListing()
        {
            int price = CalcPayCount(memento);
            return new ProductListing {
                sku = sku,
                displayPrice = price.ToString(),
                price = price,
                currency = payGemType,
                onSale = onSale,
                originalPrice = originalPrice
            };
        }

        int CalcPayCount(Store.Memento memento)
        {
            return Mathf.CeilToInt(payCount * (1 + priceIncrementFactor * memento.CountInventory(sku)));
        }

        public void ResetPriceFactor(float factor=1.0f) {}

        public float GetPriceFactor()
        {
            return 1;
        }
    }
}
