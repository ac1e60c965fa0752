using System;
using System.Collections.Generic;

namespace TaldeDex.Internal
{
	/// <summary>
	/// A place in the game where an ad may show ("intermission", "gameover", "reward_coins"...). It
	/// lets a request through only after skipping a random count of requests between
	/// skip_count_min and skip_count_max, and once a random time between min_time and max_time
	/// seconds has passed since its last ad. Kept in the ad network's memento; the configurator
	/// sets its networks and reward again on every start.
	/// </summary>
	[Serializable]
	public class AdPlacement : IRemoteConfigReceiver
	{
		public string name;
		public bool rewarded;
		public int skipCountMin;
		public int skipCountMax;
		public int minTime;
		public int maxTime;
		public List<AdNetworkPreference> networks = new List<AdNetworkPreference>();

		// state
		public int skipped;
		/// <summary>
		/// Requests to skip before the next ad; -1 means it is drawn on the next request.
		/// </summary>
		public int skipTarget = -1;
		/// <summary>
		/// Seconds since the last ad before the next one.
		/// </summary>
		public int timeTarget;
		public GameplayTime lastAdShown = new GameplayTime();

		// Not saved: the configurator sets it on every start.
		private IAdReward reward;

		public AdPlacement()
		{
		}

		public AdPlacement(string name)
		{
			this.name = name;
		}

		public void SetRewarded(bool rewarded)
		{
			this.rewarded = rewarded;
		}

		public void SetReward(IAdReward reward)
		{
			this.reward = reward;
		}

		public void SetNetworks(List<AdNetworkPreference> networks)
		{
			this.networks = networks;
		}

		public void Init(IAdNetworkDriver driver)
		{
			driver.InitPlacement(name, rewarded);
		}

		public bool IsRewarded()
		{
			return rewarded;
		}

		public List<AdNetworkPreference> GetNetworks()
		{
			return networks;
		}

		public bool ShouldShowAd()
		{
			if (skipTarget < 0)
			{
				// Range's int maximum is exclusive, hence the + 1.
				skipTarget = UnityEngine.Random.Range(skipCountMin, skipCountMax + 1);
				timeTarget = UnityEngine.Random.Range(minTime, maxTime + 1);
			}

			if (skipped < skipTarget)
			{
				skipped++;
				return false;
			}

			return lastAdShown.GetElapsedTime().TotalSeconds >= timeTarget;
		}

		public bool IsAdReady(IAdNetworkDriver driver)
		{
			return driver.IsAdReady(name, rewarded);
		}

		/// <summary>
		/// A rewarded placement hands its reward to the ad network first, to be collected when the
		/// platform reports the video watched.
		/// </summary>
		public bool ShowAd(IAdNetworkDriver driver, AdNetwork adNetwork)
		{
			if (rewarded)
				adNetwork.SetReward(reward, driver.GetName());

			if (!driver.ShowAd(name, rewarded))
				return false;

			skipped = 0;
			skipTarget = -1;
			lastAdShown.ResetTimer();
			return true;
		}

		public bool UpdateParamFromRemote(string[] path, int idx, object value)
		{
			switch (path[idx])
			{
			case "skip_count_min": skipCountMin = (int)(long)value; break;
			case "skip_count_max": skipCountMax = (int)(long)value; break;
			case "min_time": minTime = (int)(long)value; break;
			case "max_time": maxTime = (int)(long)value; break;
			default: return false;
			}

			// The next request draws its targets from the new values.
			skipTarget = -1;
			return true;
		}

		public override string ToString()
		{
			return "[ AdPlacement name = " + name + ", rewarded = " + rewarded + ", skip = " + skipCountMin + "-" + skipCountMax + ", time = " + minTime + "-" + maxTime + " ]";
		}
	}
}
