/*
 * IStoreImpl with empty product registration, purchase, restore and review calls, reporting itself
 * ready right away.
 */
using UnityEngine;
using TaldeDex;

namespace TaldeDex.Internal
{
    class StoreNull : IStoreImpl   
	{
        #region IStoreImpl implementation
        public void RegisterProduct(string sku, bool consumable){}
		public void Init() {}
		/// <summary>
		/// Always ready, so callers never wait for initialization.
		/// </summary>
		public bool IsReady() {return true;}
		public void StartPurchase(string sku) {}
		public void RestorePurchases() {}
        public void RequestReview() {}
        #endregion
	}
}
