/*
 * Keeps the player's shop state (currency balances, features, inventory, game timers and dailies)
 * in one serializable Memento registered with persistent storage under a versioned key, and routes
 * purchases between registered products, a store delegate, analytics and platform services. The
 * expected order is Setup, then registering products, timers, dailies, features and unlock order,
 * then Init; after that, delegate callbacks such as OnProductActivation activate products against
 * the memento and save. "coins" flow freely, while "gems" are gifted only out of a batch that
 * StoreVCBatchHandler refills on LongTick. When active timers run out of rounds, CheckTimerLocks
 * activates the next or a random inactive timer from unlockOrder. UpdateParamFromRemote walks a
 * remote config path and forwards it into products, timers, dailies, the batch handler or store
 * flags.
 */
using TaldeDex.Internal;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace TaldeDex.Internal
{
    public class Store : IStore, IRemoteConfigReceiver
	{
		/// <summary>
		/// Read by Memento.CheckGemInit only when the "coins" balance has no entry yet, so changing
		/// it never alters an existing save.
		/// </summary>
		[GameDesignParam("Store", "", Help = "Initial coins for the player when he starts the game.")]
		private static int initialCoins = 0;

		[GameDesignParam("Store", "", Help = "Initial plutonium for the player when he starts the game.")]
		private static int initialGems = 0;

		/// <summary>
		/// Threshold used by IsSomeWithRunsToActivate: a fully consumed timer must have at least
		/// this many remaining rounds before allTimersFull is raised again.
		/// </summary>
		[GameDesignParam("Store", "", Help = "Initial rounds of the first Floyd.")]
		private static int runsToActivate = 3;

		/// <summary>
		/// Runs once before the first use of Store, including the first read of these statics from
		/// Memento.CheckGemInit, so ProcessStaticParams has processed the type before any initial
		/// value is seeded.
		/// </summary>
		static Store()
		{
			RemoteGameDesign.ProcessStaticParams(typeof(Store));
		}

		/// <summary>
		/// Platform store implementation; it receives the memento's products at RegisterProduct and
		/// handles Init, restores and reviews.
		/// </summary>
		IStoreImpl storeDelegate;
		Analytics analytics;
		IPlatformServices platformServices;

		GameMetrics gameMetrics;

		/// <summary>
		/// Replaced by ResetAll and LoadStateFromStorage; ResetAll and the fresh-save path
		/// re-register the new instance with storage so SaveAll writes the current object.
		/// </summary>
		Memento memento = new Memento();
		Dictionary<string, IProduct> products = new Dictionary<string, IProduct>();
		/// <summary>
		/// Timer ids in the order UnlockNextTimer tries them; every id must already be a key in
		/// memento.timers, because the unlock methods index the dictionary directly.
		/// </summary>
		List<string> unlockOrder = new List<string>();

		// persistent data
		const int SAVE_VERSION = 28;
		/// <summary>
		/// Storage key for the memento; LoadStateFromStorage throws away a save whose stored
		/// version differs from SAVE_VERSION and starts fresh.
		/// </summary>
		const string SAVE_KEY = "STORE";

		/// <summary>
		/// GetVCPolicy maps "coins" to FreeFlow, "gems" to Batched, and any other currency name to
		/// Unkown.
		/// </summary>
		enum VCPolicy
		{
			Unkown,
			Batched,
			FreeFlow
		}

		StoreVCBatchHandler batchHandler;
		IPersistentStorage storage;

		/// <summary>
		/// Set when a timer is unlocked, when a timer locks, or by ForceNewTimerActivation(false);
		/// cleared by OnLevelEnded, so CheckTimerLocks activates at most one timer per level unless
		/// forwardUnlocks is set.
		/// </summary>
		bool ignoreGameTimersActivation;
		/// <summary>
		/// Compared against total spend in CheckForAdDisable; with the default 0, any total of 0 or
		/// more disables ads.
		/// </summary>
		float minSpentForNoAds = 0.0f;
		bool disableTimers = false;
		/// <summary>
		/// Raised by OnZoneEnded when timers are disabled, cleared by OnLevelEnded, and read once
		/// through ResetAllTimersExtraRounds.
		/// </summary>
		bool gameTimersExtraRound = false;

		/// <summary>
		/// The whole persistent state, saved and loaded as one object under SAVE_KEY.
		/// </summary>
		[Serializable]
		public class Memento
		{
			public bool disabledAds = false;
			public bool firstTimerUnlocked = false;
			/// <summary>
			/// Starts true so the first consumed timer can trigger an unlock in CheckTimerLocks.
			/// </summary>
			public bool allTimersFull = true;
			public bool sendNotifications = true;
			public SerializableDictionary<string, bool> features = new SerializableDictionary<string, bool>();
			public SerializableDictionary<string, ProtectedInt> gems = new SerializableDictionary<string, ProtectedInt>();
			public SerializableDictionary<string, BatchInfo> gemsBatch = new SerializableDictionary<string, BatchInfo>();
			public SerializableDictionary<string, GameTimer> timers = new SerializableDictionary<string, GameTimer>();
			public SerializableDictionary<string, ProtectedInt> inventory = new SerializableDictionary<string, ProtectedInt>();
			public SerializableDictionary<string, GameDaily> daily = new SerializableDictionary<string, GameDaily>();

			/// <summary>
			/// Seeds a missing balance ("gems" from initialGems, "coins" from initialCoins,
			/// anything else 0) and gives Batched currencies a BatchInfo; existing entries are left
			/// untouched, so repeated calls are harmless.
			/// </summary>
			public void CheckGemInit(string gemType)
			{
				if (!gems.ContainsKey(gemType))
				{
					if (gemType == "gems")
						gems[gemType] = initialGems;
					else if (gemType == "coins")
						gems[gemType] = initialCoins;
					else
						gems[gemType] = 0;
				}

				if (GetVCPolicy(gemType) == VCPolicy.Batched && !gemsBatch.ContainsKey(gemType))
					gemsBatch[gemType] = new BatchInfo();
			}

			/// <summary>
			/// An undeclared feature is logged and stored as inactive so later lookups find a key.
			/// </summary>
			public void CheckFeatureInit(string feature)
			{
				if (!features.ContainsKey(feature))
				{
					Log.e("Feature {0} has not been declared in config!", feature);
					features[feature] = false;
				}
			}

			/// <summary>
			/// Only reports a missing timer; it does not create one.
			/// </summary>
			public void CheckTimerInit(string timer)
			{
				if (!timers.ContainsKey(timer))
				{
					Log.e("Timer {0} not found!", timer);
				}
			}

			/// <summary>
			/// Adds to an item count, creating it when absent; e.g. adding 2 to a new item gives 2,
			/// then adding 3 gives 5. A negative count subtracts, and nothing keeps the total above
			/// zero.
			/// </summary>
			public int AddInventory(string item, int count = 1)
			{
				if (!inventory.ContainsKey(item))
					inventory[item] = count;
				else
					inventory[item] = inventory[item] + count;

				return inventory[item];
			}

			/// <summary>
			/// An item never added counts as 0.
			/// </summary>
			public int CountInventory(string item)
			{
				ProtectedInt count;
				if (inventory.TryGetValue(item, out count))
					return count;
				return 0;
			}
		}

		[Serializable]
		public class BatchInfo
		{
			/// <summary>
			/// Gems still available to gift for this currency; TransferGemsFromBatch lowers it and
			/// the batch handler refills it.
			/// </summary>
			public ProtectedInt count = 0;
			/// <summary>
			/// Defaults far in the past, so the first refill check finds plenty of elapsed time.
			/// </summary>
			public DateTime lastFill = new DateTime(1900, 1, 1);
		}
				
		/// <summary>
		/// analytics, gameMetrics and platformServices stay null until their setters run, yet
		/// purchase, gift and ad paths dereference them.
		/// </summary>
		public Store(IStoreImpl delegateImpl, IPersistentStorage storage)
		{
			storeDelegate = delegateImpl;
			this.storage = storage;

			batchHandler = new StoreVCBatchHandler();
			// Registers the constructor's memento; Setup may replace it when a matching save
			// exists.
			storage.Register<Memento>(SAVE_KEY, memento, SAVE_VERSION, false);
		}

		// delete memento
		public void ResetAll()
		{
			// Builds a fresh memento, seeds both currencies and re-registers it so storage tracks
			// the new object instead of the discarded one.
			this.memento = new Memento();
			this.memento.CheckGemInit("gems");
			this.memento.CheckGemInit("coins");
			this.storage.Register<Memento>(SAVE_KEY, memento, SAVE_VERSION, false);
		}

		// returns all products created
		public Dictionary<string, IProduct>.KeyCollection GetAllSkus()
		{
			// Returns the live key view, so products registered later also show up in it.
			return products.Keys;
		}

		// call this regularly to keep gems batch logic
		public void LongTick()
		{
			// Lets the batch handler refill gem batches whose time has come.
			batchHandler.Check(memento.gemsBatch);
		}

		// set properties for batch logic
		public void ConfigureBatchParams(string type, int lowLevel, int minsToFill, int fillCount)
		{
			batchHandler.SetBatchParams(type, lowLevel, minsToFill, fillCount);
		}

		// set properties for no-ad logic
		public void SetMinSpentNoAds(float spent)
		{
			minSpentForNoAds = spent;
		}
		
		// must be called before anything else !
		public void Setup(Dictionary<string, System.Object> settings, bool ignoreStorage = false)
		{
			// Seeding first keeps both balances valid when ignoreStorage skips loading.
			memento.CheckGemInit("gems");
			memento.CheckGemInit("coins");

			if (!ignoreStorage)
				LoadStateFromStorage();
			
			// Settings are applied after loading so configuration runs against the saved state.
			new StoreConfigurator(this).Setup(settings);

			// Links every timer in the memento, including loaded ones, back to this store.
			foreach (KeyValuePair<string, GameTimer> kvp in memento.timers)
				kvp.Value.SetStore(this);

			// disableTimers can already be true from remote config, so timers are disabled right
			// after configuration.
			if (disableTimers)
				DisableAllGameTimers();			
		}

		// call before Init() !
		public void RegisterProduct(IProduct product)
		{
			// A second product with the same sku replaces the first; the product is then given the
			// delegate and current memento.
			products[product.GetSku()] = product;
			product.Register(storeDelegate, memento);
		}

		// call after Init() is executed (initialization handshake has been done)
		public void AddReferencePrice(string sku, double price)
		{
			// Unknown skus throw, because this uses the dictionary indexer.
			products[sku].SetReferencePrice(price);
		}

		// call after Init() is executed (initialization handshake has been done)
		public void AddReferenceCategory(string sku, string category)
		{
			products[sku].SetReferenceCategory(category);
		}

		// call before Init() !
		public void RegisterGameTimer(string id,
										int cooldown, int rounds, string unlockSku, string feature,
										string rentSku, int rentTime, string unlockInRentSku, int unlockInRentOff, string inventoryRoundsSku)
		{
			// A timer loaded from the save keeps its progress; only its configuration is
			// overwritten with the new values.
			if (!memento.timers.ContainsKey(id))
			{
				memento.timers[id] = new GameTimer(id, cooldown, rounds, unlockSku, feature,
													rentSku, rentTime, unlockInRentSku, unlockInRentOff, inventoryRoundsSku);
			}
			else
			{
				memento.timers[id].UpdateConfig(id, cooldown, rounds, unlockSku, feature,
													rentSku, rentTime, unlockInRentSku, unlockInRentOff, inventoryRoundsSku);
			}
		}

		// call after register all gameTimers and before Init()
		public void AddUnlockOrder(string timer)
		{
			// Appends without checking for duplicates; order of calls sets unlock priority.
			unlockOrder.Add(timer);
		}


		// call before Init() !
		public GameDaily RegisterGameDaily(string id)
		{
			// Returns the saved daily when one exists, so its progress survives restarts.
			if (!memento.daily.ContainsKey(id))
			{
				memento.daily[id] = new GameDaily(id);
			}

			return memento.daily[id];
		}

		// call during setup !
		public void RegisterFeature(string id, bool forcedActive)
		{
			// A feature can only be raised here: a saved true stays true, forcedActive true forces
			// it on, and a new id starts at forcedActive.
			if (memento.features.ContainsKey(id))
			{
				if (forcedActive)
					memento.features[id] = true;
			}
			else
				memento.features[id] = forcedActive;
		}

		// call before receiving events !
		public void Init()
		{
			// Initializes the delegate, then puts every registered product back to a price factor
			// of 1.
			storeDelegate.Init();

			foreach (KeyValuePair<string, IProduct> kvp in products)
				kvp.Value.ResetPriceFactor(1.0f);
		}

		// asks the delegate
		public bool IsReady() { return storeDelegate.IsReady(); }
		/// <summary>
		/// True once the delegate has sent at least one listing.
		/// </summary>
		public bool HaveRealStoreProducts() { return gotProductsUpdate; }

		// is the product purchasable?
		public bool CanPurchase(string sku)
		{
			// Unknown skus warn and report not purchasable instead of throwing.
			IProduct product;
			if (!products.TryGetValue(sku, out product))
			{
				Log.w("Invalid product sku {0}", sku);
				return false;
			}
			return product.CanPurchase(memento);
		}

		// starts a purchase of the product
		public void StartPurchase(string sku)
		{
			// Any failure (unknown sku, not purchasable, or purchaseIntent returning false) is
			// reported at once through platform services; success is not reported here.
			IProduct p;
			if (!products.TryGetValue(sku, out p))
			{
				platformServices.SendPurchaseFailed(sku);
				return;
			}

			if (!p.CanPurchase(memento) || !p.purchaseIntent(this, storeDelegate))
				platformServices.SendPurchaseFailed(sku);
		}
		
		// check feature status
		public bool IsFeatureActive(string id)
		{
			// Undeclared features warn and read as inactive.
			bool active;
			if (!memento.features.TryGetValue(id, out active))
			{
				Log.w("Invalid feature {0}!", id);
				return false;
			}

			return active;
		}

		// check gem status
		public int GetVCCount(string gemType)
		{
			// Unknown currencies warn and read as 0.
			ProtectedInt count;
			if (!memento.gems.TryGetValue(gemType, out count))
			{
				Log.w("Invalid virtual currency type {0}!", gemType);
				return 0;
			}
			return count;
		}
		
		// requests a restore on the delegate
		public void RestorePurchases()
		{
			storeDelegate.RestorePurchases();
		}

		// requests a review on the delegate
		public void RequestReview()
		{
			storeDelegate.RequestReview();
		}

		// gets the product info needed for the GUI
		public ProductListing GetProductListing(string sku)
		{
			// Throws for an unknown sku.
			return products[sku].GetListing();
		}

		// dependencies
		public void SetAnalytics(Analytics analyticsImpl) { this.analytics = analyticsImpl; }
		public void SetGameMetrics(GameMetrics gameMetrics) { this.gameMetrics = gameMetrics; }
		public void SetPlatformServices(IPlatformServices services) { this.platformServices = services; }

		// products update from the delegate
		bool gotProductsUpdate = false;
		/// <summary>
		/// The listing update throws for an unregistered sku.
		/// </summary>
		public void OnProductListing(MessageProductListing msg)
		{
			gotProductsUpdate = true;
			var p = products[msg.sku];
			p.UpdateListing(msg);
		}

		// product activation from the delegate
		public void OnProductActivation(MessageProductActivation msg)
		{
			// Order: activate, unlock matching timers without resetting them, refresh all timers,
			// record the purchase only when not restoring, re-evaluate no-ads, then write metadata
			// and save so every change persists together.
			Log.d("OnProductActivation: {0}", msg);
			var p = products[msg.sku];
			p.Activate(memento, msg.active, analytics);

			CheckForTimerUnlock(msg.sku, false);

			UpdateAllTimers();

			if (!msg.restoring)
				analytics.RegisterPurchase(p.GetListing(), msg.orderId, msg.storeName, p.GetProductType(), msg.cartType, msg.receipt, msg.signature);

			CheckForAdDisable();
			SetLocalMetadata();
			storage.SaveAll();
		}

		// call timers to update state when needed
		private void UpdateAllTimers()
		{
			// Lets each timer refresh its own state after a purchase.
			foreach (KeyValuePair<string, GameTimer> kvp in memento.timers)
				kvp.Value.UpdateTimer();
		}

		// timer should use the cash unlock if conditions are met (premium user and playing the game)
		public void CheckForTimerUnlock(string sku, bool resetTimer = true)
		{
			// Every timer whose unlock sku matches gets unlocked; purchases pass resetTimer false,
			// gem purchases use the default true.
			foreach (KeyValuePair<string, GameTimer> kvp in memento.timers)
			{
				GameTimer timer = kvp.Value;
				if (timer.GetUnlockSku().Equals(sku))
					timer.Unlocked(resetTimer);
			}

		}

		// based on min spent no-ads mode
		public void CheckForAdDisable()
		{
			// Re-evaluated on each call, so raising the threshold can turn ads back on; e.g. with
			// threshold 4.99, a total of 5.0 disables ads and 4.0 does not.
			memento.disabledAds = gameMetrics.GetTotalSpent() >= minSpentForNoAds;
		}
		
		// try to redeem a daily - returns false if no reward is there
		public bool RedeemDaily(IGameDaily daily)
		{
			// Requires a GameDaily instance because of the cast; the reward product is activated,
			// the daily marked redeemed, state saved, and success reported for the reward sku.
			if (!daily.HaveReward())
				return false;

			IProduct p = products[daily.RewardSku()];
			p.Activate(memento, true, analytics);
			((GameDaily)daily).DoneRedeem();

			SetLocalMetadata();
			storage.SaveAll();

			platformServices.SendPurchaseSuccess(p.GetSku());
			return true;
		}

		// try to consume daily without getting the reward
		public void ConsumeDaily(IGameDaily daily)
		{
			// Marks the daily as used without granting its product, then persists.
			if (!daily.HaveReward())
				return;

			((GameDaily)daily).DoneConsume();

			SetLocalMetadata();
			storage.SaveAll();
		}

		// set metadata on disk so we can access our flags before the app starts
		public void SetLocalMetadata()
		{
			// Both currency keys must exist; CheckGemInit seeds them before any path reaches here.
			storage.SetMetadata("gems", (int)memento.gems["gems"]);
			storage.SetMetadata("coins", (int)memento.gems["coins"]);

			// Counts active features; e.g. three declared features with two on gives 2.
			int featureCount = 0;
			foreach (var kvp in memento.features)
				if (kvp.Value)
					featureCount++;

			storage.SetMetadata("features", featureCount);
		}

		// load save state
		private void LoadStateFromStorage()
		{
			// No save, or a save from another version (for example 27 against 28), starts a fresh
			// memento and re-registers it.
			if (!storage.HasKey(SAVE_KEY) || storage.GetKeyVersion(SAVE_KEY) != SAVE_VERSION)
			{
				this.memento = new Memento();
				this.memento.CheckGemInit("gems");
				this.memento.CheckGemInit("coins");
				SetLocalMetadata();
				storage.Register<Memento>(SAVE_KEY, memento, SAVE_VERSION, false);
				return;
			}

			// A matching save replaces the memento wholesale.
			this.memento = storage.Load<Memento>(SAVE_KEY, false);
			SetLocalMetadata();
		}

		// give video ad reward
		public void AdRewardFeature(string feature, string network)
		{
			// Sets the flag even for a feature that was never declared.
			memento.features[feature] = true;
			SetLocalMetadata();
			storage.SaveAll();
		}

		// give video ad reward
		public void AdRewardGems(string gemType, int count, string network)
		{
			// Ad rewards draw from the same batch as game gifts; a request larger than the batch
			// is rejected without granting anything.
			if (!CanGiftVC(gemType, count))
			{
				Log.w("Ad tried to gift virtual currency over batch!");
				return;
			}

			TransferGemsFromBatch(gemType, count);
			analytics.SourceVirtualResource(gemType, count, "videoad_reward", network);
		}

		// are there any "gifts" left for making balance?
		public bool CanGiftVC(string gemType, int count)
		{
			// Coins are always giftable; gems need a batch with enough left after a refill
			// attempt, e.g. 3 left and 5 requested fails unless the refill raises it to 5.
			if (gemType == "coins")
				return true;

			if (!AssertVCPolicy(VCPolicy.Batched, gemType))
				return false;

			batchHandler.TryToFillIfNeeded(memento.gemsBatch, count);
			return memento.gemsBatch[gemType].count >= count;
		}

		// how many "gifts" are there for a type?
		public int GetGiftVCCount(string gemType)
		{
			// Only Batched currencies have a gift count; others warn and return 0.
			if (!AssertVCPolicy(VCPolicy.Batched, gemType))
				return 0;

			batchHandler.Check(memento.gemsBatch);
			return (int)memento.gemsBatch[gemType].count;
		}

		// give gem for making balance
		public bool GiftVC(string gemType, int count, string location)
		{
			// Unlike CanGiftVC, this rejects coins, so only gems can be gifted through here.
			if (!AssertVCPolicy(VCPolicy.Batched, gemType))
				return false;

			if (!CanGiftVC(gemType, count))
			{
				Log.w("Game tried to gift virtual currency over batch!");
				return false;
			}

			TransferGemsFromBatch(gemType, count);
			analytics.SourceVirtualResource(gemType, count, "game_gift", location);

			return true;
		}

		// simply add virtual currency - zero batch logic
		public void AddVC(string gemType, int count, string location)
		{
			// Adds straight to the balance with no batch check and no save; the change persists on
			// the next SaveAll.
			memento.gems[gemType] += count;
			SetLocalMetadata();
			analytics.SourceVirtualResource(gemType, count, "game_add", location);
		}

		// this is when a generated currency request is fulfilled
		private void TransferGemsFromBatch(string gemType, int count)
		{
			// Coins have no batch, so only other currencies are deducted from theirs before the
			// balance grows.
			if (gemType != "coins")
				memento.gemsBatch[gemType].count -= count;

			memento.gems[gemType] += count;
			SetLocalMetadata();
			storage.SaveAll();
		}

		// return the vc policy / currency type
		private static VCPolicy GetVCPolicy(string gemType)
		{
			if (gemType == "coins")
				return VCPolicy.FreeFlow;
			if (gemType == "gems")
				return VCPolicy.Batched;

			return VCPolicy.Unkown;
		}

		// asserts that the currency is of a type
		private bool AssertVCPolicy(VCPolicy gemTypeMustBe, string gemTypeIs)
		{
			// Logs and returns false when the currency's policy differs from the one required.
			VCPolicy actual = GetVCPolicy(gemTypeIs);
			if (actual != gemTypeMustBe)
			{
				Log.w("Invalid operation for vc type {0}", gemTypeIs);
				return false;
			}
			return true;
		}
		
		// a product (a live one) is bought by spending gems
		public bool ConsumeGemsToActivateProduct(string gemType, int count, IProduct product)
		{
			// Fails when the currency is unknown or the balance is short, e.g. balance 10 and
			// count 12; with count 8 the balance becomes 2 before the product is activated.
			if (!memento.gems.ContainsKey(gemType))
			{
				Log.w("Invalid gem type {0}", gemType);
				platformServices.SendPurchaseFailed(product.GetSku());
				return false;
			}

			if (memento.gems[gemType] < count)
			{
				platformServices.SendPurchaseFailed(product.GetSku());
				return false;
			}

			// consume gems
			memento.gems[gemType] -= count;

			// activate product
			product.Activate(memento, true, analytics);

			// see if we need to override the unlock timer
			CheckForTimerUnlock(product.GetSku());

			// unlock product
			platformServices.SendPurchaseSuccess(product.GetSku());
			// The sink is logged after success is sent, and metadata and save follow so the new
			// balance persists.
			analytics.SinkVirtualResource(gemType, count, product.GetProductType(), product.GetSku());

			// gotta save the wallet size
			SetLocalMetadata();
			storage.SaveAll();

			// phew !!
			return true;
		}

		// update tweakable param from takeoff
		public bool UpdateParamFromRemote(string[] path, int idx, object value)
		{
			// path[idx] names the target; nested targets get idx + 1 so the next segment selects
			// the entry inside them. min_spent_no_ads must arrive as a boxed double or the cast
			// throws.
			switch (path[idx])
			{
			case "product":
				return UpdateProductFromRemote(path, idx + 1, value);

			case "timer":
				return UpdateGameTimerFromRemote(path, idx + 1, value);

			case "daily":
				return UpdateGameDailyFromRemote(path, idx + 1, value);

			case "force_active":
				return ForceActiveFromRemote(path, idx + 1, value);

			case "batch":
				return batchHandler.UpdateParamFromRemote(path, idx + 1, value);

			case "unlock_order":
				return UpdateUnlockOrderFromRemote(path, idx + 1, value);

			case "min_spent_no_ads":
				minSpentForNoAds = (float)(double)value;
				CheckForAdDisable();
				break;
			case "disable_timers":
				disableTimers = (bool)value;
				break;

			default:
				return false;
			}

			return true;
		}

		public bool UpdateUnlockOrderFromRemote(string[] path, int idx, object value)
		{
			// The path segment is the new position: the timer is removed wherever it was and
			// inserted there, e.g. [a, b, c] with "0" and "c" becomes [c, a, b]; a position past
			// the end throws.
			int bacon = int.Parse(path[idx]);
			string timer = (string)value;

			unlockOrder.RemoveAll((string elem) => { return timer.Equals(elem); });
			unlockOrder.Insert(bacon, timer);
			return true;
		}

		public bool UpdateProductFromRemote(string[] path, int idx, object value)
		{
			IProduct product;
			if (products.TryGetValue(path[idx], out product))
				return product.UpdateParamFromRemote(path, idx + 1, value);
			return false;
		}

		public bool UpdateGameTimerFromRemote(string[] path, int idx, object value)
		{
			GameTimer timer;
			if (memento.timers.TryGetValue(path[idx], out timer))
				return timer.UpdateParamFromRemote(path, idx + 1, value);
			return false;
		}

		public bool UpdateGameDailyFromRemote(string[] path, int idx, object value)
		{
			GameDaily daily;
			if (memento.daily.TryGetValue(path[idx], out daily))
				return daily.UpdateParamFromRemote(path, idx + 1, value);

			return false;
		}

		/// <summary>
		/// Only turns a feature on; a false value still returns true but leaves it unchanged, and
		/// unknown features return false.
		/// </summary>
		public bool ForceActiveFromRemote(string[] path, int idx, object value)
		{
			if (memento.features.ContainsKey(path[idx]))
			{
				if ((bool)value)
					memento.features[path[idx]] = true;
				return true;
			}
			return false;
		}

		// shortcuts for Gui
		// =============================================================================================================

		public IGameTimer GetTimer(string id)
		{
			// Unknown ids log an error and return null.
			GameTimer timer;
			if (memento.timers.TryGetValue(id, out timer))
				return timer;

			Log.e("Timer {0} is unkown!", id);
			return null;
		}

		//must register prior GetDaily
		public IGameDaily GetDaily(string id)
		{
			GameDaily daily;
			if (memento.daily.TryGetValue(id, out daily))
				return daily;
			Log.e("Daily {0} is unkown!", id);
			return null;
		}

		public void AddInventory(string item, int count = 1)
		{
			memento.AddInventory(item, count);
		}

		public int CountInventory(string item)
		{
			return memento.CountInventory(item);
		}

		public string[] GetAllItemsInInventory()
		{
			// Returns a copy, so callers cannot change the inventory through it.
			return new List<string>(memento.inventory.Keys).ToArray();
		}

		public bool IsDisabledAds()
		{
			return memento.disabledAds;
		}

		/// <summary>
		/// When set, CheckTimerLocks unlocks regardless of consumed timers, the per-level block,
		/// the full flag and the tutorial.
		/// </summary>
		bool forwardUnlocks = false;
		public void SetForwardUnlocks(bool active)
		{
			forwardUnlocks = active;
		}

		// tries to keep a gametimer always active - should not be called outside "round interfaces"
		public void CheckTimerLocks()
		{
			// Without forwardUnlocks, an unlock needs some active timer out of rounds, no unlock
			// yet this level, allTimersFull, and either no tutorial or no first unlock yet;
			// otherwise analytics records whether timers were consumed.
			if (IsAnyTimersConsumed() || forwardUnlocks)
			{
				if (!ignoreGameTimersActivation
					&& (memento.allTimersFull || forwardUnlocks)
					&& (!inTutorial || !memento.firstTimerUnlocked || forwardUnlocks))
				{
					if (randomUnlocks)
						UnlockRandomTimer();
					else
						UnlockNextTimer();
				}
				else
					analytics.NoMoreTimers(true);
			}
			else
				analytics.NoMoreTimers(false);
		}

		/// <summary>
		/// When a consumed timer has enough rounds again, re-arms unlocking and clears every
		/// timer's consumed marker.
		/// </summary>
		public void UpdateAllTimersFullFlag()
		{
			if (IsSomeWithRunsToActivate())
			{
				memento.allTimersFull = true;
				ResetWasAllConsumed();
				SetLocalMetadata();
			}
		}

		// is there any timer where we still have the minimum to activate another timer
		private bool IsSomeWithRunsToActivate()
		{
			foreach (KeyValuePair<string, GameTimer> kvp in memento.timers)
			{
				GameTimer timer = kvp.Value;
				// e.g. with runsToActivate 3, an active, unlocked, consumed timer with 3 rounds
				// left qualifies and 2 does not.
				if (timer.WasAllConsumed() && timer.RemainingRounds() >= runsToActivate && !timer.IsLocked() && timer.IsActive())
				{
					return true;
				}
			}

			return false;
		}

		private bool IsAllTimersFull()
		{
			foreach (KeyValuePair<string, GameTimer> kvp in memento.timers)
			{
				GameTimer timer = kvp.Value;
				// Any active, unlocked timer still waiting makes the set not full.
				if (timer.IsWaitting() && !timer.IsLocked() && timer.IsActive())
					return false;
			}

			return true;
		}

		private bool IsAnyTimersConsumed()
		{
			foreach (KeyValuePair<string, GameTimer> kvp in memento.timers)
			{
				GameTimer timer = kvp.Value;
				// True as soon as one active, unlocked timer has no rounds left.
				if (timer.IsActive() && !timer.IsLocked() && !timer.HaveRounds())
					return true;
			}

			return false;
		}

		private bool IsAllTimersConsumed()
		{
			foreach (KeyValuePair<string, GameTimer> kvp in memento.timers)
			{
				GameTimer timer = kvp.Value;
				if (timer.IsActive() && !timer.IsLocked() && timer.HaveRounds())
					return false;
			}

			return true;
		}

		/// <summary>
		/// Activates only the first inactive timer in unlockOrder; firstTimerUnlocked is set even
		/// when every timer is already active.
		/// </summary>
		private void UnlockNextTimer(bool forceUnlocked = false)
		{
			foreach (string timerName in unlockOrder)
			{
				GameTimer timer = memento.timers[timerName];
				if (!timer.IsActive())
				{
					timer.ActivateFreeSample();
					if (forceUnlocked)
						timer.Unlocked();
					ignoreGameTimersActivation = true;
					memento.allTimersFull = false;
					break;
				}
			}

			memento.firstTimerUnlocked = true;
		}

		private void UnlockRandomTimer()
		{
			// Collects every inactive timer from unlockOrder so one can be picked at random.
			List<GameTimer> timerСandidates = new List<GameTimer>();

			foreach (string timerName in unlockOrder)
			{
				GameTimer timer = memento.timers[timerName];
				if (!timer.IsActive())
				{
					timerСandidates.Add(timer);
				}
			}

			if (timerСandidates.Count > 0)
			{
				// UnityEngine.Random.Range with ints excludes the upper bound, so the index stays
				// within the list.
				GameTimer timer = timerСandidates[UnityEngine.Random.Range(0, timerСandidates.Count)];
				timer.ActivateFreeSample();
				// With forceActiveTimers, the chosen timer's unlock sku also goes through
				// StartPurchase.
				if (forceActiveTimers)
					StartPurchase(timer.GetUnlockSku());
				ignoreGameTimersActivation = true;
				memento.allTimersFull = false;
			}

			memento.firstTimerUnlocked = true;
		}

		/// <summary>
		/// Unknown ids are ignored; an inactive timer gets a free sample and a purchase of its
		/// unlock sku, and is unlocked unless forceUnlocked is false.
		/// </summary>
		public void UnlockTimer(string timerId, bool forceUnlocked = true)
		{
			if (!memento.timers.ContainsKey(timerId))
				return;

			GameTimer timer = memento.timers[timerId];

			if (!timer.IsActive())
			{
				timer.ActivateFreeSample();
				StartPurchase(timer.GetUnlockSku());
				if (forceUnlocked)
					timer.Unlocked();
				ignoreGameTimersActivation = true;
				memento.allTimersFull = false;
			}
		}
						
		/// <summary>
		/// Clears the consumed marker on every timer.
		/// </summary>
		private void ResetWasAllConsumed()
		{
			foreach (KeyValuePair<string, GameTimer> kvp in memento.timers)
			{
				GameTimer timer = kvp.Value;
				timer.ResetWasAllConsumed();
			}
		}

		public void AddFreeRound(IGameTimer timer)
		{
			((GameTimer)timer).AddFreeRound();
		}

		/// <summary>
		/// Resets the timer and re-arms unlocking by raising allTimersFull.
		/// </summary>
		public void ResetGameTimer(IGameTimer timer)
		{
			((GameTimer)timer).Reset();
			memento.allTimersFull = true;
		}

		public void OnGameTimerLocked()
		{
			ignoreGameTimersActivation = true;
		}

		/// <summary>
		/// activate true clears the per-level block, false sets it.
		/// </summary>
		public void ForceNewTimerActivation(bool activate)
		{
			ignoreGameTimersActivation = !activate;
		}

		/// <summary>
		/// Lifts the per-level unlock block, re-disables timers if required, clears the extra-round
		/// flag and puts prices back to factor 1.
		/// </summary>
		public void OnLevelEnded()
		{
			ignoreGameTimersActivation = false;

			if (disableTimers)
				DisableAllGameTimers();

			gameTimersExtraRound = false;

			foreach (KeyValuePair<string, IProduct> product in products)
				product.Value.ResetPriceFactor(1.0f);
		}

		/// <summary>
		/// Only when both resetTimers and disableTimers hold are timers disabled and an extra round
		/// flagged.
		/// </summary>
		public void OnZoneEnded(bool resetTimers)
		{
			if (resetTimers && disableTimers)
			{
				DisableAllGameTimers();

				gameTimersExtraRound = true;
			}
		}

		/// <summary>
		/// Seconds added to each timer's remaining time before its notification fires.
		/// </summary>
		const int NOTIFICATION_DELAY = 60;

		List<TimerNotification> pushNotifications = new List<TimerNotification>();

		public void CleanGameTimersNotifications()
		{
			pushNotifications.Clear();
		}

		public void SetGameTimersNotification(TimerNotification timerNotification)
		{
			pushNotifications.Add(timerNotification);
		}

		/// <summary>
		/// Clears all scheduled notifications, then schedules one per entry with a title and time
		/// left; ids follow list position, so with the second of three entries untitled the ids
		/// used are 0 and 2.
		/// </summary>
		public void SetupNotifications()
		{
			if (!memento.sendNotifications || disableTimers)
				return;

			Log.d("Cleaning {0} notifications", pushNotifications.Count);

			INotifications notifications = Services.GetInstance().GetNotifications();
			notifications.CleanScheduledNotifications();

			int id = 0;

			foreach (TimerNotification timerNotification in pushNotifications)
			{
				if (timerNotification.title != null)
				{
					int time = timerNotification.SecondsTillNotification();
					if (time > 0)
					{
						Log.d("Setting timer notification to {0} + {1} seconds", time, NOTIFICATION_DELAY);
						notifications.ScheduleLocalNotification(time + NOTIFICATION_DELAY, timerNotification.title, timerNotification.notificationText, id);
					}
					else
					{
						Log.d("Timer notification not set... all timers all full.");
					}
				}
				else
				{
					Log.d("Timer notification not set... no text given for notification.");
				}

				id++;
			}
		}
				
		/// <summary>
		/// Longest time any timer needs to fill; 0 when there are no timers.
		/// </summary>
		private int SecondsForAllTimersFull()
		{
			int max = 0;

			foreach (KeyValuePair<string, GameTimer> kvp in memento.timers)
			{
				GameTimer timer = kvp.Value;
				int sec = timer.SecondsTillFull();
				if (sec > max)
					max = sec;
			}

			return max;
		}

		bool inTutorial = false;
		public void InTutorial(bool tutorialActive)
		{
			inTutorial = tutorialActive;
		}

		/// <summary>
		/// Locked timers keep their state but are disabled like the rest.
		/// </summary>
		public void DisableAllGameTimers()
		{
			foreach (KeyValuePair<string, GameTimer> kvp in memento.timers)
			{
				GameTimer timer = kvp.Value;

				if (!timer.IsLocked())
					timer.Reset();

				timer.Disable();
			}
		}

		public void EnableNotifications(bool enable)
		{
			memento.sendNotifications = enable;
		}

		public bool IsNotificationsEnabled()
		{
			return memento.sendNotifications;			
		}

		/// <summary>
		/// One-shot read: returns true once per raised flag and clears it.
		/// </summary>
		public bool ResetAllTimersExtraRounds()
		{
			if (!gameTimersExtraRound)
				return false;

			gameTimersExtraRound = false;

			return true;
		}

		public void ResetProductPriceFactor(string sku, float factor = 1.0f)
		{
			IProduct product;
			if (!products.TryGetValue(sku, out product))
			{
				Log.w("Invalid product sku {0}", sku);
				return;
			}

			product.ResetPriceFactor(factor);
		}

		/// <summary>
		/// Unknown skus warn and return the neutral factor 1.
		/// </summary>
		public float GetProductPriceFactor(string sku)
		{
			IProduct product;
			if (!products.TryGetValue(sku, out product))
			{
				Log.w("Invalid product sku {0}", sku);
				return 1.0f;
			}

			return product.GetPriceFactor();
		}

		public void ResetRentedTimers()
		{
			foreach (KeyValuePair<string, GameTimer> kvp in memento.timers)
			{
				GameTimer timer = kvp.Value;
				timer.ResetRent();
			}
		}

		/// <summary>
		/// Chooses between UnlockRandomTimer and UnlockNextTimer in CheckTimerLocks.
		/// </summary>
		private bool randomUnlocks = false;
		public void SetRandomUnlockOrder(bool random)
		{
			randomUnlocks = random;
		}

		/// <summary>
		/// Makes a random unlock also start a purchase of the timer's unlock sku.
		/// </summary>
		bool forceActiveTimers = false;
		public void SetForceActiveTimers(bool force)
		{
			forceActiveTimers = force;
		}
	}
}
