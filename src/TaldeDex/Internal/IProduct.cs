namespace TaldeDex.Internal
{
	public interface IProduct : IRemoteConfigReceiver
	{
		/// <summary>
		/// Called once by Store.RegisterProduct, after the memento is loaded.
		/// </summary>
		void Register(IStoreImpl storeDelegate, Store.Memento memento);

		bool CanPurchase(Store.Memento memento);

		void Activate(Store.Memento memento, bool active, Analytics analytics);

		string GetProductType();

		string GetSku();

		void SetReferencePrice(double price);

		void SetReferenceCategory(string category);

		/// <summary>
		/// Starts the purchase; false when it can't be started.
		/// </summary>
		bool purchaseIntent(Store store, IStoreImpl storeDelegate);

		void UpdateListing(MessageProductListing msg);

		ProductListing GetListing();

		void ResetPriceFactor(float factor = 1f);

		float GetPriceFactor();
	}
}
