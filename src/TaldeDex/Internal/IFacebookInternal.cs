namespace TaldeDex.Internal
{
	/// <summary>
	/// The framework's side of Facebook: app events and remote parameters.
	/// </summary>
	public interface IFacebookInternal : IRemoteConfigReceiver
	{
		IFacebook GetPublicInterface();
		void ActivateApp();
		void LevelAchieved(int level, int score);
		void LogPurchase(string sku, float price, string currency);
		void SpentCredits(string gemType, float amount, string itemType, string itemId);
		void SetGameMetrics(GameMetrics gameMetrics);
	}
}
