using UnityEngine;

namespace TaldeDex.Internal
{
    /// <summary>
    /// Skips the wait of a timer for gems: buying it fills the timer. The price falls as the wait
    /// runs out, from payCount when a round was just taken down to payCount * baseFactor when it is
    /// about to come back.
    /// </summary>
    class ProductInGameTimerSkip : IProduct, IRemoteConfigReceiver
    {
        public string sku;
        public string timer;
        public string payGemType;
        public int payCount;
        public float baseFactor;
        public bool onSale = false;
        public double originalPrice;

        Store.Memento memento;

        public ProductInGameTimerSkip(string sku, string timer, string payGemType, int payCount, float baseFactor)
        {
            this.sku = sku;
            this.timer = timer;
            this.payGemType = payGemType;
            this.payCount = payCount;
            this.baseFactor = baseFactor;
        }

        public bool UpdateParamFromRemote(string[] path, int idx, System.Object value)
        {
            switch (path[idx])
            {
            case "timer": timer = (string)value; break;
            case "pay_gem_type": payGemType = (string)value; break;
            case "pay_count": payCount = (int)(long)value; break;
            case "sale_price": SetOnSale((int)(long)value); break;
            case "base_factor": baseFactor = (float)(double)value; break;
            default: return false;
            }
            return true;
        }

        /// <summary>
        /// The memento is kept for the listing, whose price depends on the timer.
        /// </summary>
        public void Register(IStoreImpl storeDelegate, Store.Memento memento)
        {
            this.memento = memento;
            memento.CheckTimerInit(timer);
            memento.CheckGemInit(payGemType);
        }

        public bool CanPurchase(Store.Memento memento)
        {
            return (int)memento.gems[payGemType] >= CalcPayCount(memento);
        }

        public void Activate(Store.Memento memento, bool active, Analytics analytics)
        {
            if (active)
                memento.timers[timer].Reset();
        }

        public string GetProductType()
        {
            return "timer_skip";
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

        /// <summary>
        /// For example, 80 gems with base factor 0.5 cost 80 just after the round was taken, 60
        /// halfway through the wait and 40 at its end.
        /// </summary>
        int CalcPayCount(Store.Memento memento)
        {
            float left = memento.timers[timer].GetPriceFactor();
            return Mathf.CeilToInt(payCount * (baseFactor + (1 - baseFactor) * left));
        }

        public void ResetPriceFactor(float factor=1.0f) {}

        public float GetPriceFactor()
        {
            return 1;
        }
    }
}
