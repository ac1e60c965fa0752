using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using TaldeDex;
using TaldeDex.Internal;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

public class EconomyTests
{
	// J23: the store button opens the shop. A sticker pack the player can't afford is bought through
	// the exchanges (coins for plutonium, plutonium for money): the money part waits until the
	// platform confirms it. The shop's plutonium tab sells coins for plutonium, and plutonium for
	// money once the platform confirms it. The store button closes the shop, and the album's opens it.
	[Fact]
	public void J23_ShopSellsCoinsForPlutoniumAndPlutoniumForMoney()
	{
		Isolated.Run((System.Action)(() => {
			Play.MainMenu();
			IStore store = Services.GetInstance().GetStore();
			List<string> paid = new List<string>();
			PlatformServices.OnPurchaseSuccess += paid.Add;
			Play.Listing("floyds.inapp.gems1");
			Play.Listing("floyds.inapp.gems2");
			Singleton<StoreButton>.GetInstance().GetComponent<Toggle>().isOn = true;
			Play.Frames(2);
			ShopScreen shop = UIWidgetMaker.GetInstance().GetCurrentShop();
			Assert.NotNull(shop);

			string bought = null;
			new BuyProductHandler("inventory.ingame.packs1", sku => bought = sku, sku => bought = "failed " + sku).Buy();
			Play.Frames(2);
			Assert.Empty(paid);
			Assert.Equal(0, store.GetVCCount("gems"));
			Play.Pay("floyds.inapp.gems2");
			Assert.Equal("inventory.ingame.packs1", bought);
			Assert.Equal(new[] { "floyds.inapp.gems2", "ingame.coins1", "ingame.coins1", "inventory.ingame.packs1" }, paid);
			Assert.Equal(1, store.CountInventory("inventory.ingame.packs1"));
			Assert.Equal(0, store.GetVCCount("coins"));
			Assert.Equal(400, store.GetVCCount("gems"));

			BuyCurrencyButton[] buttons = shop.GetComponentsInChildren<BuyCurrencyButton>();
			buttons[0].Buy();
			Assert.Equal("ingame.coins1", paid.Last());
			Assert.Equal(1000, store.GetVCCount("coins"));
			Assert.Equal(300, store.GetVCCount("gems"));
			buttons[1].Buy();
			Assert.Equal(300, store.GetVCCount("gems"));
			Play.Pay("floyds.inapp.gems1");
			Assert.Equal(400, store.GetVCCount("gems"));
			Singleton<StoreButton>.GetInstance().GetComponent<Toggle>().isOn = false;
			Play.Until(() => UIWidgetMaker.GetInstance().GetCurrentShop() == null);

			Object.FindObjectOfType<AlbumButton>().GetComponent<ChangeSceneTo>().ChangeSceneToAlbum();
			Play.Until(() => UnityEngine.SceneManagement.SceneManager.GetActiveScene().name == "album");
			Play.Frames(2);
			Singleton<StoreButton>.GetInstance().GetComponent<Toggle>().isOn = true;
			Play.Frames(2);
			Assert.NotNull(UIWidgetMaker.GetInstance().GetCurrentShop());
		}));
	}

	// J24: boosters bought with plutonium (double coins, then coins picked up in a run count
	// double; double time) and a feature bought with money once the platform confirms it.
	[Fact]
	public void J24_BoostersAndFeaturesTurnOn()
	{
		Isolated.Run((System.Action)(() => {
			Play.MainMenu();
			IStore store = Services.GetInstance().GetStore();
			store.AddVC("gems", 200, "test");
			Object.FindObjectOfType<BuyDoubleCoinsBoosterButton>().Buy();
			Object.FindObjectOfType<BuyDoubleTimeBoosterButton>().Buy();
			Assert.True(GamePlayBoosters.IsDoubleCoinsActive());
			Assert.True(GamePlayBoosters.IsDoubleTimeActive());
			Assert.Equal(0, store.GetVCCount("gems"));

			Play.Until(() => Player.StartRun(AvatarSpawner.FloydKind.Base));
			Play.Until(() => Avatar.GetInputControlledAvatar() != null);
			Assert.Equal(1, AvatarSpawner.GetInstance().spawnedAvatars);
			int coins = CoinBag.CurrentCoinBag.GetCoins();
			EventDispatcher.CoinGained(5, true);
			Assert.Equal(coins + 10, CoinBag.CurrentCoinBag.GetCoins());

			Object.FindObjectOfType<BuyDisableTimersFeatureButton>().BuyFeature();
			Assert.False(store.IsFeatureActive("disable_timers"));
			Play.Pay("floyds.inapp.disable_timers");
			Assert.True(store.IsFeatureActive("disable_timers"));
			Play.Frames(2);
		}));
	}

	// J25: past the tutorial, with the store's products listed, the main menu's promotions manager
	// activates a bundle and shows its screen; buying it waits for the platform, then the bundle's
	// coins are given, the screen closes, the menu goes on, and the manager's state is saved.
	[Fact]
	public void J25_PromotionIsActivatedAndBought()
	{
		Isolated.Run((System.Action)(() => {
			Play.MainMenu();
			IStore store = Services.GetInstance().GetStore();
			List<Promotion> activated = new List<Promotion>();
			List<Promotion> bought = new List<Promotion>();
			EventDispatcher.onPromoActivated += activated.Add;
			EventDispatcher.onPromoBought += bought.Add;
			Play.Listing("floyds.inapp.promo_bundle_a");
			Singleton<TutorialManager>.GetInstance().ReachCheckpoint("MainTutoCompleted");
			bool done = false;
			Singleton<PromotionsManager>.GetInstance().Run(SituationManager.Situations.MainMenu, (s, l) => done = true);
			Play.Frames(2);
			Assert.Equal(Promotion.PromotionType.BundleA, activated.Single().GetPromotionType());
			PromoBundleScreen screen = Object.FindObjectOfType<PromoBundleScreen>();
			Assert.NotNull(screen);
			Assert.NotNull(Object.FindObjectOfType<SpecialOfferButton>());

			int coins = store.GetVCCount("coins");
			List<int> gained = new List<int>();
			EventDispatcher.onCoinGained += (count, update) => gained.Add(count);
			screen.Buy();
			Play.Frames(2);
			Assert.Empty(bought);
			Play.Pay("floyds.inapp.promo_bundle_a");
			Assert.Same(activated[0], bought.Single());
			Assert.Contains(5000, gained);
			Assert.Equal(coins + gained.Sum(), store.GetVCCount("coins"));
			Play.OpenPacks();
			Play.Until(() => done);

			UnityStandIn.Engine.SendApplicationQuit();
			PromotionsManager.Memento saved = Services.GetInstance().GetPersistentStorage().Load<PromotionsManager.Memento>(PromotionsManager.SAVE_KEY);
			Assert.Equal(1, saved.givenPromotions[Promotion.PromotionType.BundleA]);
			Assert.Equal(1, saved.boughtPromotions[Promotion.PromotionType.BundleA]);
		}));
	}

	// J26: with no receipt nobody is subscribed, and the main menu shows no subscriber gift. Once the
	// platform reports the subscription at launch, the main menu shows the gift (the tutorial done),
	// whose claim pays its plutonium and box once and closes it.
	[Fact]
	public void J26_SubscriberGiftOnceThePlatformReportsTheSubscription()
	{
		string folder = Play.NewDataFolder();
		Isolated.Run((System.Action<string>)(f => {
			Play.MainMenu(f);
			Singleton<TutorialManager>.GetInstance().ReachCheckpoint("MainTutoCompleted");
			UnityStandIn.Engine.SendApplicationQuit();
		}), folder);
		Isolated.Run((System.Action<string>)(f => {
			Play.MainMenu(f);
			SubscriptionManager subscriptions = Singleton<SubscriptionManager>.GetInstance();
			Play.Until(() => subscriptions.isReady && !Player.AnswerPopups());
			Assert.False(subscriptions.IsSubscribed());
			Play.Frames(30);
			Assert.Null(Object.FindObjectOfType<SubscriptionDailyGiftScreen>());
		}), folder);
		Isolated.Run((System.Action<string>)(f => {
			Play.Start(f);
			Play.Native("SendProductActivation", "{\"sku\":\"floyds.subs.weekly\",\"active\":true,\"restoring\":true}");
			SubscriptionDailyGiftScreen gift = null;
			Play.Until(() => {
				Player.AnswerPopups();
				return (gift = Object.FindObjectOfType<SubscriptionDailyGiftScreen>()) != null;
			});
			Assert.True(Singleton<SubscriptionManager>.GetInstance().IsSubscribed());
			IStore store = Services.GetInstance().GetStore();
			int gems = store.GetVCCount("gems");
			Play.Frames(1);
			gift.Claim();
			gift.Claim();
			// The box's screen: its open button, then its packs.
			StickerBuyScreen box = null;
			Play.Until(() => (box = Object.FindObjectOfType<StickerBuyScreen>()) != null);
			Play.Frames(1);
			box.OpenPack();
			Play.OpenPacks();
			Play.Until(() => gift == null);
			Assert.Equal(gems + SubscriptionDailyGiftController.dailyGems, store.GetVCCount("gems"));
			Assert.False(store.GetDaily("daily_suscription_gift").HaveReward());
		}), folder);
	}

	// J28: the daily button opens the daily gift; claiming pays the day's coins and moves on to the
	// next day.
	[Fact]
	public void J28_DailyGiftPaysOncePerPeriod()
	{
		Isolated.Run((System.Action)(() => {
			Play.MainMenu();
			IStore store = Services.GetInstance().GetStore();
			int coins = store.GetVCCount("coins");
			Object.FindObjectOfType<DailyButton>().OpenDaily();
			Play.Frames(1);
			DailyGiftController gift = Object.FindObjectOfType<DailyGiftController>();
			gift.ClaimButton();
			Assert.Equal(1, (int)gift.memento.rewardsGiven);
			Assert.False(store.GetDaily("gift").HaveReward());
			Assert.Equal(coins + 500, store.GetVCCount("coins"));
			Play.Until(() => Object.FindObjectOfType<DailyGiftController>() == null);
		}));
	}

	// J35: with no ad network the free-coins button's ad won't show and nothing is paid, and the
	// interstitials won't show either. With a network that has a video (the test plays it) the
	// button shows, its rewarded ad plays, and the platform's reward callback pays the coins.
	[Fact]
	public void J35_NoAdsShowHereAndTheRewardCallbackPaysTheCoins()
	{
		Isolated.Run((System.Action)(() => {
			Play.MainMenu();
			IStore store = Services.GetInstance().GetStore();
			IAdNetwork ads = Services.GetInstance().GetAdNetwork();
			foreach (string placement in new[] { "reward_coins", "gameover", "intermission", "death" }) {
				IAdHolder holder = ads.RequestAd(placement);
				Assert.False(holder.WillShow());
				holder.Show();
			}
			FreeCoinsButton button = Object.FindObjectOfType<FreeCoinsButton>();
			int coins = store.GetVCCount("coins");
			button.GetFreeCoins();
			Play.Native("SendVideoAdReward", "");
			Assert.Equal(coins, store.GetVCCount("coins"));

			VideoNetwork video = new VideoNetwork();
			((AdNetwork)ads).RegisterDriver(video);
			Play.Until(() => button.GetComponent<CanvasGroup>().alpha == 1f);
			button.GetFreeCoins();
			Play.Native("SendVideoAdReward", "");
			Assert.Equal(coins + 100, store.GetVCCount("coins"));
			Assert.Equal(coins + 100, CoinBag.CurrentCoinBag.GetCoins());
			Play.Frames(2);

			// An ad closed without its reward: the button keeps refreshing, and hides once no ad is ready.
			button.GetFreeCoins();
			Play.Native("SendAdStarted", "");
			Play.Native("SendAdEnded", "");
			video.ready = false;
			Play.Until(() => button.GetComponent<CanvasGroup>().alpha == 0f);
		}));
	}

	// J36: the notifications manager hands the store its notifications (inactivity, promotions,
	// floyds, boss, packs); each is due when its timers are full again, and leaving the app
	// schedules those that are due on the device.
	[Fact]
	public void J36_TimerNotificationsReachTheNotifications()
	{
		Isolated.Run((System.Action)(() => {
			Play.MainMenu();
			IStore store = Services.GetInstance().GetStore();
			List<TimerNotification> notifications = (List<TimerNotification>)typeof(Store)
				.GetField("pushNotifications", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(store);
			Assert.Equal(new[] { 432000, 0, 0, 0, 0, 0, 0 }, notifications.Select(n => n.SecondsTillNotification()));
			store.GetTimer("awake_base").ConsumeRound();
			store.GetTimer("boss_stack").ConsumeRound();
			Assert.InRange(notifications[4].SecondsTillNotification(), 29, 30);
			Assert.InRange(notifications[5].SecondsTillNotification(), 10799, 10800);
			RecordingNotifications device = new RecordingNotifications();
			typeof(Services).GetField("notifications", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(Services.GetInstance(), device);
			// Leaving the app: the engine sends the focus loss, then the pause.
			UnityStandIn.Engine.SendApplicationFocus(false);
			UnityStandIn.Engine.SendApplicationPause(true);
			Assert.Equal(3, device.Scheduled.Count);
			Assert.InRange(device.Scheduled[2], 10859, 10860);
			Play.Frames(2);
		}));
	}

	// Not enough plutonium for a booster: the game offers it for money. "No" opens the shop, which
	// can't be reached while the platform store lists no products; "yes" buys the plutonium, which
	// waits for the platform's payment, and then the booster.
	[Fact]
	public void BoosterShortOfPlutoniumOffersItForMoney()
	{
		Isolated.Run((System.Action)(() => {
			Play.MainMenu();
			BuyDoubleCoinsBoosterButton button = Object.FindObjectOfType<BuyDoubleCoinsBoosterButton>();
			button.Buy();
			Object.FindObjectOfType<DialogController>().CancelDialog();
			Play.Frames(30);
			Assert.Null(UIWidgetMaker.GetInstance().GetCurrentShop());
			Assert.Equal("The store can't be reached right now.", GetDialogText());
			Assert.True(button.buyBtn.interactable);

			button.Buy();
			Assert.StartsWith("Buy 100 plutonium", GetDialogText());
			Object.FindObjectsOfType<DialogController>().Last().OkDialog();
			Assert.False(GamePlayBoosters.IsDoubleCoinsActive());
			Play.Pay("floyds.inapp.gems1");
			Play.Until(GamePlayBoosters.IsDoubleCoinsActive);
			Assert.Equal(0, Services.GetInstance().GetStore().GetVCCount("gems"));
		}));
	}

	// Store rules: an in-game purchase the wallet can't cover fails without charging; a boost's
	// price climbs with each purchase and falls back when the level ends.
	[Fact]
	public void InGamePurchaseFailsWhenShortAndBoostPriceClimbsForALevel()
	{
		Isolated.Run((System.Action)(() => {
			Play.Start();
			IStore store = Services.GetInstance().GetStore();
			List<string> failed = new List<string>();
			PlatformServices.OnPurchaseFailed += failed.Add;
			Assert.False(store.CanPurchase("ingame.buytimer"));
			store.StartPurchase("ingame.buytimer");
			Assert.Equal(new[] { "ingame.buytimer" }, failed);

			store.AddVC("gems", 100, "test");
			store.StartPurchase("ingame.buytimer");
			store.StartPurchase("ingame.buytimer");
			Assert.Equal(70, store.GetVCCount("gems"));
			Assert.Equal(30, store.GetProductListing("ingame.buytimer").price);
			store.OnLevelEnded();
			Assert.Equal(10, store.GetProductListing("ingame.buytimer").price);
			Assert.Single(failed);
		}));
	}

	// The text of the newest dialog.
	static string GetDialogText()
	{
		DialogController dialog = Object.FindObjectsOfType<DialogController>().Last();
		return ((Text)typeof(DialogController).GetField("dialogText", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(dialog)).text;
	}

	// The device's local notifications, keeping what is scheduled (the null platform's keep nothing).
	class RecordingNotifications : INotifications
	{
		public readonly List<int> Scheduled = new List<int>();

		public void InitNotifications() { }
		public void ScheduleLocalNotification(int secondsFromNow, string title, string text, int requestCode) { Scheduled.Add(secondsFromNow); }
		public void CleanScheduledNotifications() { Scheduled.Clear(); }
		public bool IsNotificationsEnabled() { return true; }
	}

	// An ad network with a video ready for every placement (the native ad SDK's part).
	class VideoNetwork : IAdNetworkDriver
	{
		public string GetName() { return "chartboost"; }
		public void Init() { }
		public void InitPlacement(string placement, bool rewarded) { }
		public bool ready = true;
		public bool IsAdReady(string placement, bool rewarded) { return ready; }
		public bool ShowAd(string placement, bool rewarded) { return true; }
	}
}
