/*
 * Declares the store contract: purchases by SKU, virtual currency counts and gifts, game timers
 * and dailies, manual inventory, review requests, and timer notifications. The timers and dailies
 * returned by GetTimer and GetDaily are the objects passed back to RedeemDaily, ConsumeDaily,
 * AddFreeRound and ResetGameTimer.
 */
using UnityEngine;

namespace TaldeDex
{
	public interface IStore
	{
		bool IsReady();

		bool HaveRealStoreProducts();

		bool CanPurchase(string sku);

		void StartPurchase(string sku);

		bool IsFeatureActive(string id);

		int GetVCCount(string type);

		void RestorePurchases();
		
		// Review
		void RequestReview();
		
		ProductListing GetProductListing(string sku);

		// Gifts
		bool CanGiftVC(string type, int count);
		int GetGiftVCCount(string type);
		bool GiftVC(string type, int count, string location);

		void AddVC(string type, int count, string location);

		IGameTimer GetTimer(string id);

		// Dailies
		IGameDaily GetDaily(string id);

		// Manual Inventory
		void AddInventory(string item, int count = 1);

		int CountInventory(string item);

		string[] GetAllItemsInInventory();

		bool RedeemDaily(IGameDaily daily);
		
		void ConsumeDaily(IGameDaily daily);

		void AddFreeRound(IGameTimer timer);

		void ResetGameTimer(IGameTimer timer);

		void OnLevelEnded();

		void OnZoneEnded(bool resetTimers);

		void CheckTimerLocks();

		//unlock forward or backwards
		void SetForwardUnlocks(bool active);

		void CleanGameTimersNotifications();

		void SetGameTimersNotification(TimerNotification timerNotification);

		void InTutorial(bool tutorialActive);

		void EnableNotifications(bool enable);

		bool IsNotificationsEnabled();

		void ForceNewTimerActivation(bool activate);

		/// <summary>
		/// When factor is omitted it defaults to 1f. As with every C# optional parameter, the
		/// default is fixed at each call site at compile time, so changing it here only affects
		/// callers that are recompiled.
		/// </summary>
		void ResetProductPriceFactor(string sku, float factor = 1f);

		float GetProductPriceFactor(string sku);

		void SetRandomUnlockOrder(bool random);

		void SetForceActiveTimers(bool forceActive);

		/// <summary>
		/// forceUnlocked defaults to true, so a call with only a timer id passes true.
		/// </summary>
		void UnlockTimer(string timerId, bool forceUnlocked = true);
	}
}
