/*
 * Implements IGameAnalytics with empty bodies, so design, error, resource, business, dimension and
 * level calls all return without sending or storing anything. Callers can use it in place of a
 * live analytics backend without branching.
 */
using UnityEngine;

namespace TaldeDex.Internal
{
	class GameAnalyticsNull : IGameAnalytics
	{
        public void SendDesignEvent (string eventId, float value) { }
		public void LogError (string msg) { }
		public void LogWarning (string msg) { }
		/// <summary>
		/// Receipt, store and signature are optional parameters that default to null, so callers
		/// may pass only the first five arguments.
		/// </summary>
		public void AddBusinessEventWithCurrency (string currency, int priceInCents, 
            string itemType, string itemId, string cartType, string receipt = null, 
            string store = null, string signature = null) { }
        public void SinkVirtualResource (string gemType, float amount, 
            string itemType, string itemId) { }
        public void SourceVirtualResource (string gemType, float amount,
            string itemType, string itemId) { }
        public void SetCustomDimension01(string value) { }
        public void SetCustomDimension02(string value) { }
        public void SetCustomDimension03(string value) { }
        public void LevelStarted(int level) { }
        public void LevelAchieved(int level, int score) { }
        public void LevelFailed(int level, int score) { }
    }
}
