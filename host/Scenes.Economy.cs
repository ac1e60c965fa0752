// The economy's field choices (see Wiring.Set): the shop's coin packs, the daily gift's rewards,
// the promotions and their bundles, and the skus of the buy buttons.
using System;
using UnityEngine;
using UnityEngine.UI;

public static partial class Scenes
{
	static partial void EconomyWiring()
	{
		// The shop's plutonium tab sells the coin packs for plutonium, and the plutonium packs (those
		// GemsBuyer uses) for money: StoreParams names.
		Wiring.Set(typeof(ShopScreen), "plutoniumTab", c => {
			GameObject tab = UiChild(c.gameObject, "plutoniumTab");
			SetField(UiChild(tab, "coins", typeof(BuyCurrencyButton)).GetComponent<BuyCurrencyButton>(), "skuIds", new[] { "coinsPack1", "coinsPack5", "coinsPack10", "coinsPack100" });
			SetField(UiChild(tab, "plutonium", typeof(BuyCurrencyButton)).GetComponent<BuyCurrencyButton>(), "skuIds", new[] { "gemsPack1", "gemsPack2", "gemsPack3", "gemsPack4", "gemsPack5" });
			return tab.transform;
		});

		// The daily gift: a week of coin rewards and the collect button.
		Wiring.Set(typeof(DailyGiftController), "collectBtn", Wiring.Child(typeof(Button)));
		Wiring.Set(typeof(DailyGiftController), "rewards", () => {
			DailyGiftReward[] week = new DailyGiftReward[7];
			for (int i = 0; i < week.Length; i++) {
				week[i] = EconomyAsset<DailyGiftReward>("day" + (i + 1));
			}
			return week;
		});
		Wiring.Set(typeof(DailyGiftReward), "coins", () => 500);

		// The promotions (each on its timer and product), shared by PromotionsManager and
		// PushNotificationsManager; a bundle gives coins, plutonium and a sticker pack.
		Promotion[] promotions = null;
		Func<Promotion[]> all = () => {
			if (promotions == null) {
				promotions = new Promotion[] { ScriptableObject.CreateInstance<BlobPromotion>(), ScriptableObject.CreateInstance<BundleAPromotion>(), ScriptableObject.CreateInstance<BundleBPromotion>() };
				foreach (Promotion p in promotions) {
					p.name = p.GetType().Name;
					Wiring.Fill(p, 1);
				}
			}
			return promotions;
		};
		Wiring.Set(typeof(PromotionsManager), "allPromotions", () => all());
		Wiring.Set(typeof(PushNotificationsManager), "blobPromotion", () => all()[0]);
		Wiring.Set(typeof(PushNotificationsManager), "bundleAPromotion", () => all()[1]);
		Wiring.Set(typeof(PushNotificationsManager), "bundleBPromotion", () => all()[2]);
		Wiring.Set(typeof(BundleAPromotion), "blobPromotion", () => all()[0]);
		Wiring.Set(typeof(BundleAPromotion), "bundleBPromotion", () => all()[2]);
		Wiring.Set(typeof(BundleBPromotion), "blobPromotion", () => all()[0]);
		EconomyPromo(typeof(BlobPromotion), Promotion.PromotionType.BundleBlob, "promo_bundle_blob", "promoBlob");
		EconomyPromo(typeof(BundleAPromotion), Promotion.PromotionType.BundleA, "promo_bundle_small", "promoABundle");
		EconomyPromo(typeof(BundleBPromotion), Promotion.PromotionType.BundleB, "promo_bundle_big", "promoBBundle");
		Wiring.Set(typeof(PromoBundleContent), "coins", () => 5000);
		Wiring.Set(typeof(PromoBundleContent), "gems", () => 100);
		Wiring.Set(typeof(PromoBundleContent), "regularPacksAmount", () => 1);

		// The buy buttons' products.
		Wiring.Set(typeof(BuyDoubleCoinsBoosterButton), "SKU", () => "ingame.double_coins");
		Wiring.Set(typeof(BuyDoubleTimeBoosterButton), "SKU", () => "ingame.double_time");
		Wiring.Set(typeof(BuyDisableTimersFeatureButton), "SKU", () => "floyds.inapp.disable_timers");
		Wiring.Set(typeof(BuyDisableTimersFeatureButton), "FEATURE", () => "disable_timers");

		// The shop tells the store button that it opened and closed (the only popup named here).
		Wiring.Set(typeof(OpenPopupEventOnEnabled), "screenName", () => "Store");
	}

	// The main menu's store buttons, boosters and daily reward (MainScene adds them).
	static GameObject EconomyObjects(GameObject canvas)
	{
		UiChild(canvas, "StoreButton", typeof(Toggle), typeof(Image), typeof(StoreButton));
		GameObject offer = UiChild(canvas, "SpecialOfferButton", typeof(CanvasGroup), typeof(SpecialOfferButton));
		// The free-coins button gives way to the special offer while it is shown.
		Wiring.Set(typeof(FreeCoinsButton), "promosButton", () => offer);
		UiChild(canvas, "FreeCoinsButton", typeof(CanvasGroup), typeof(FreeCoinsButton));
		UiChild(canvas, "DailyButton", typeof(Button), typeof(DailyButton));
		GameObject boosters = UiChild(canvas, "Boosters");
		UiChild(boosters, "DoubleCoins", typeof(Animator), typeof(BuyDoubleCoinsBoosterButton));
		UiChild(boosters, "DoubleTime", typeof(Animator), typeof(BuyDoubleTimeBoosterButton));
		UiChild(boosters, "DisableTimers", typeof(Animator), typeof(BuyDisableTimersFeatureButton));
		return Wiring.Root("DailyReward", typeof(DailyReward));
	}

	static void EconomyPromo(Type promotion, Promotion.PromotionType type, string timer, string skuId)
	{
		Wiring.Set(promotion, "promotionId", () => type.ToString());
		Wiring.Set(promotion, "promotionType", () => type);
		Wiring.Set(promotion, "promotionDurationTimer", () => timer);
		Wiring.Set(promotion, "promoSkuId", () => skuId);
	}

	// A filled asset (ScriptableObject) of type T.
	static T EconomyAsset<T>(string name) where T : ScriptableObject
	{
		T asset = ScriptableObject.CreateInstance<T>();
		asset.name = name;
		Wiring.Fill(asset, 1);
		return asset;
	}
}
