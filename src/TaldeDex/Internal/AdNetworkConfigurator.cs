using System;
using System.Collections.Generic;

namespace TaldeDex.Internal
{
	/// <summary>
	/// Turns the "adnetwork" section of the configuration into the AdNetwork's placements:
	/// { "min_ad_interval": 60,
	///   "placements": { "reward_coins": { "rewarded": true, "networks": ["vungle"],
	///                                      "reward": { "sku": "gemreward.coins", "gem_type": "coins", "count": 100 },
	///                                      "skip_count_min": 0, "skip_count_max": 0, "min_time": 0, "max_time": 0 } } }
	/// It runs after the saved placements are loaded, so a saved placement gets its configuration
	/// again.
	/// </summary>
	public class AdNetworkConfigurator
	{
		static readonly string[] PLACEMENT_PARAMS = { "skip_count_min", "skip_count_max", "min_time", "max_time" };

		AdNetwork adNetwork;

		public AdNetworkConfigurator(AdNetwork adNetwork)
		{
			this.adNetwork = adNetwork;
		}

		public void Setup(Dictionary<string, object> settings)
		{
			adNetwork.SetMinAdIntervalTime(Convert.ToInt32(settings["min_ad_interval"]));

			object value;
			foreach (KeyValuePair<string, object> kvp in (Dictionary<string, object>)settings["placements"])
			{
				Dictionary<string, object> config = (Dictionary<string, object>)kvp.Value;
				AdPlacement placement = adNetwork.NewPlacement(kvp.Key);

				placement.SetRewarded(Convert.ToBoolean(config["rewarded"]));

				List<AdNetworkPreference> networks = new List<AdNetworkPreference>();
				foreach (object network in (List<object>)config["networks"])
					networks.Add(new AdNetworkPreference((string)network, true));
				placement.SetNetworks(networks);

				IAdReward reward = null;
				if (config.TryGetValue("reward", out value))
				{
					Dictionary<string, object> rewardConfig = (Dictionary<string, object>)value;
					reward = new AdRewardGems((string)rewardConfig["sku"], (string)rewardConfig["gem_type"], Convert.ToInt32(rewardConfig["count"]));
				}
				placement.SetReward(reward);

				foreach (string param in PLACEMENT_PARAMS)
					placement.UpdateParamFromRemote(new string[] { param }, 0, Convert.ToInt64(config[param]));
			}
		}
	}
}
