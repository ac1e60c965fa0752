/*
 * GameAnalytics calls for errors, warnings, real-money purchases, virtual currency flows, and
 * level start, completion and failure.
 */
namespace TaldeDex.Internal
{
	public interface IGameAnalytics
	{
		void LogError(string msg);
		void LogWarning(string msg);
		/// <summary>
		/// The price is in whole cents; receipt, store and signature are optional and default to
		/// null.
		/// </summary>
		void AddBusinessEventWithCurrency(string currency, int priceInCents,
			string itemType, string itemId, string cartType, string receipt = null,
			string store = null, string signature = null);
		void SinkVirtualResource(string gemType, float amount, string itemType, string itemId);
		void SourceVirtualResource(string gemType, float amount, string itemType, string itemId);
		void LevelStarted(int level);
		void LevelAchieved(int level, int score);
		void LevelFailed(int level, int score);
	}
}
