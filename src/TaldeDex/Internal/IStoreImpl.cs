namespace TaldeDex.Internal
{
	/// <summary>
	/// The platform's billing. Its answers come back through PlatformServices (SendProductListing,
	/// SendProductActivation, SendPurchaseSuccess, SendPurchaseFailed).
	/// </summary>
	public interface IStoreImpl
	{
		void RegisterProduct(string sku, bool consumable);

		void Init();

		bool IsReady();

		void StartPurchase(string sku);

		void RestorePurchases();

		void RequestReview();
	}
}
