namespace TaldeDex
{
	/// <summary>
	/// What the store tells the game about purchases it settles itself.
	/// </summary>
	public interface IPlatformServices
	{
		void SendPurchaseFailed(string sku);
		void SendPurchaseSuccess(string sku);
	}
}
