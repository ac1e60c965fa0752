/*
 * Sells a consumable gem pack for real money. Register announces the sku to the platform store and
 * prepares the gem type in the memento. purchaseIntent only starts the platform purchase, and
 * Activate later adds the gems and reports them to analytics. UpdateListing keeps the platform's
 * price data, and GetListing returns it together with the remote reference price.
 */
using UnityEngine;

namespace TaldeDex.Internal
{
    /// <summary>
    /// Pack of gems sold for real money through the platform store; each activation adds count
    /// gems of gemType.
    /// </summary>
    class ProductInAppGemPack : IProduct, IRemoteConfigReceiver
    {
        public string sku;
        public string gemType;
        public int count;
        /// <summary>
        /// Comes from the remote "price" key or from SetReferencePrice; it is kept apart from
        /// price, which only the platform listing sets.
        /// </summary>
        public double referencePrice = 0;
        public string displayPrice;
        public double price;
        public string category;
        public string currency;

        public ProductInAppGemPack(string sku, string gemType, int count)
        {
            this.sku = sku;
            this.gemType = gemType;
            this.count = count;
        }

        public bool UpdateParamFromRemote(string[] path, int idx, System.Object value)
        {
            switch (path[idx])
            {
            case "gem_type": gemType = (string)value; break;
            // Remote integers arrive boxed as long, so they must be unboxed as long first; a boxed
            // int here would throw InvalidCastException.
            case "count": count = (int)(long)value; break;
            // The value must be a boxed double; a whole number sent as long would throw.
            case "price": referencePrice = (double)value; break;
            default: return false;
            }
            return true;
        }

        /// <summary>
        /// Registered as consumable: the pack can be bought again.
        /// </summary>
        public void Register(IStoreImpl storeDelegate, Store.Memento memento)
        {
            storeDelegate.RegisterProduct(sku, true);
            // Prepares gemType in the memento at registration, before Activate adds to it.
            memento.CheckGemInit(gemType);
        }

        public bool CanPurchase(Store.Memento memento)
        {
            return true;
        }

        public void Activate(Store.Memento memento, bool active, Analytics analytics)
        {
            if (active)
            {
                // With count 500 and a balance of 20 gems, the balance becomes 520; an inactive
                // call changes nothing.
                memento.gems[gemType] += count;
                analytics.SourceVirtualResource(gemType, count, GetProductType(), GetSku());
            }
        }

        public string GetProductType()
        {
            // For example, gemType "coins" gives "coins_pack", the type reported to analytics.
            return gemType + "_pack";
        }

        public string GetSku()
        {
            return sku;
        }

        public void SetReferencePrice(double price)
        {
            referencePrice = price;
        }

        public void SetReferenceCategory(string category)
        {
            this.category = category;
        }

        /// <summary>
        /// The platform answers later through PlatformServices.
        /// </summary>
        public bool purchaseIntent(Store store, IStoreImpl storeDelegate)
        {
            storeDelegate.StartPurchase(sku);
            // Returns as soon as the purchase starts; the gems only arrive when Activate runs.
            return true;
        }

        public void UpdateListing(MessageProductListing msg)
        {
            displayPrice = msg.displayPrice;
            price = msg.price;
            category = msg.category;
            currency = msg.currency;
        }

        public ProductListing GetListing()
        {
            return new ProductListing {
                sku = sku,
                displayPrice = displayPrice,
                price = price,
                category = category,
                currency = currency,
                gainCount = count,
                gainType = gemType,
                onSale = false,
                referencePrice = referencePrice
            };
        }

        /// <summary>
        /// The price factor stays 1, so the factor argument is ignored.
        /// </summary>
        public void ResetPriceFactor(float factor=1.0f) {}

        public float GetPriceFactor()
        {
            return 1;
        }
    }
}
