using System;
using System.Collections.Generic;

namespace TaldeDex.Internal
{
	/// <summary>
	/// Turns the "store" section of the configuration into the Store's Register* calls, in the
	/// order they depend on each other: features, timers, dailies, products (a product names its
	/// feature or timer), then the gift batches:
	/// { "features": { "avatar_base": true, ... },
	///   "timers": { "awake_base": { "cooldown": 30, "rounds": 6, "unlock_sku": "timer.awake_base", "feature": "avatar_base", ... } },
	///   "dailies": { "gift": { "period": 86400, "rewards": ["ingame.coins1"] } },
	///   "products": { "ingame.coins1": { "type": "in_game_gem_pack", "gem_type": "coins", "count": 1000, "pay_gem_type": "gems", "pay_count": 100 } },
	///   "batch": { "gems": { "low_level": 100, "minutes_to_fill": 60, "batch_fill_count": 500 } } }
	/// Keys missing from a timer or a product take empty strings and zeros.
	/// </summary>
	public class StoreConfigurator
	{
		Store store;

		public StoreConfigurator(Store store)
		{
			this.store = store;
		}

		public void Setup(Dictionary<string, object> settings)
		{
			foreach (KeyValuePair<string, object> kvp in Section(settings, "features"))
				store.RegisterFeature(kvp.Key, Convert.ToBoolean(kvp.Value));

			foreach (KeyValuePair<string, object> kvp in Section(settings, "timers"))
			{
				Dictionary<string, object> t = (Dictionary<string, object>)kvp.Value;
				store.RegisterGameTimer(kvp.Key,
										GetInt(t, "cooldown"), GetInt(t, "rounds"), GetString(t, "unlock_sku"), GetString(t, "feature"),
										GetString(t, "rent_sku"), GetInt(t, "rent_time"), GetString(t, "unlock_in_rent_sku"), GetInt(t, "unlock_in_rent_off"),
										GetString(t, "inventory_rounds_sku"));
			}

			foreach (KeyValuePair<string, object> kvp in Section(settings, "dailies"))
			{
				Dictionary<string, object> d = (Dictionary<string, object>)kvp.Value;
				List<object> rewards = (List<object>)d["rewards"];
				string[] skus = new string[rewards.Count];
				for (int i = 0; i < skus.Length; i++)
					skus[i] = (string)rewards[i];

				store.RegisterGameDaily(kvp.Key).UpdateConfig(skus, GetInt(d, "period"));
			}

			foreach (KeyValuePair<string, object> kvp in Section(settings, "products"))
				store.RegisterProduct(NewProduct(kvp.Key, (Dictionary<string, object>)kvp.Value));

			foreach (KeyValuePair<string, object> kvp in Section(settings, "batch"))
			{
				Dictionary<string, object> b = (Dictionary<string, object>)kvp.Value;
				store.ConfigureBatchParams(kvp.Key, GetInt(b, "low_level"), GetInt(b, "minutes_to_fill"), GetInt(b, "batch_fill_count"));
			}
		}

		IProduct NewProduct(string sku, Dictionary<string, object> p)
		{
			IProduct product;
			switch (GetString(p, "type"))
			{
			case "in_app_feature":
				product = new ProductInAppFeature(sku, GetString(p, "feature"));
				break;
			case "in_app_gem_pack":
				product = new ProductInAppGemPack(sku, GetString(p, "gem_type"), GetInt(p, "count"));
				break;
			case "in_game_boost":
				product = new ProductInGameBoost(sku, GetString(p, "pay_gem_type"), GetInt(p, "pay_count"), GetFloat(p, "price_increment_factor"));
				break;
			case "in_game_feature":
				product = new ProductInGameFeature(sku, GetString(p, "feature"), GetString(p, "pay_gem_type"), GetInt(p, "pay_count"));
				break;
			case "in_game_gem_pack":
				product = new ProductInGameGemPack(sku, GetString(p, "gem_type"), GetInt(p, "count"), GetString(p, "pay_gem_type"), GetInt(p, "pay_count"));
				break;
			case "in_game_timer_rent":
				product = new ProductInGameTimerRent(sku, GetString(p, "timer"), GetString(p, "pay_gem_type"), GetInt(p, "pay_count"));
				break;
			case "in_game_inventory":
				product = new ProductInGameInventory(sku, GetString(p, "pay_gem_type"), GetInt(p, "pay_count"), GetFloat(p, "price_increment_factor"));
				break;
			case "in_game_timer_skip":
				product = new ProductInGameTimerSkip(sku, GetString(p, "timer"), GetString(p, "pay_gem_type"), GetInt(p, "pay_count"), GetFloat(p, "base_factor"));
				break;
			default:
				throw new ArgumentException(string.Format("Product {0} has unknown type {1}", sku, GetString(p, "type")));
			}

			// Real-money products carry the price that analytics reports before the platform lists
			// them.
			object price;
			if (p.TryGetValue("price", out price))
				product.SetReferencePrice(Convert.ToDouble(price));

			return product;
		}

		static Dictionary<string, object> Section(Dictionary<string, object> settings, string key)
		{
			return (Dictionary<string, object>)settings[key];
		}

		static string GetString(Dictionary<string, object> d, string key)
		{
			object value;
			if (d.TryGetValue(key, out value))
				return (string)value;
			return string.Empty;
		}

		static int GetInt(Dictionary<string, object> d, string key)
		{
			object value;
			if (d.TryGetValue(key, out value))
				return Convert.ToInt32(value);
			return 0;
		}

		static float GetFloat(Dictionary<string, object> d, string key)
		{
			object value;
			if (d.TryGetValue(key, out value))
				return Convert.ToSingle(value);
			return 0f;
		}
	}
}
