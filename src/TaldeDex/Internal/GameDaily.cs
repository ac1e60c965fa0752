using System;

namespace TaldeDex.Internal
{
	/// <summary>
	/// A reward given once per period. The rewards are skus taken in order, one per redeem, going
	/// back to the first after the last. Kept in the store's memento; UpdateConfig replaces the
	/// rewards and period of a loaded daily.
	/// </summary>
	[Serializable]
	public class GameDaily : IGameDaily, IRemoteConfigReceiver
	{
		// configuration
		public string[] rewards = new string[0];
		/// <summary>
		/// Seconds from a claim to the next reward.
		/// </summary>
		public int period = 24 * 60 * 60;

		// state
		public int order;
		/// <summary>
		/// Ticks of the saved clock from which the next reward is there. A new daily has its first
		/// reward at once.
		/// </summary>
		public long nextRewardTicks;

		public GameDaily()
		{
		}

		/// <summary>
		/// The store keeps the daily under its id.
		/// </summary>
		public GameDaily(string id)
		{
		}

		public void UpdateConfig(string[] rewards, int period)
		{
			this.rewards = rewards;
			this.period = period;

			// A shorter list starts again from its first reward.
			if (order >= rewards.Length)
				order = 0;
		}

		#region IGameDaily

		public bool HaveReward()
		{
			return TimeKeeper.Now().Ticks >= nextRewardTicks;
		}

		public string RewardSku()
		{
			return rewards[order];
		}

		public string[] GetRewardsSku()
		{
			return rewards;
		}

		public TimeSpan TimeToNextReward()
		{
			if (HaveReward())
				return TimeSpan.Zero;

			return TimeSpan.FromTicks(nextRewardTicks - TimeKeeper.Now().Ticks);
		}

		public int RewardOrder()
		{
			return order;
		}

		#endregion

		/// <summary>
		/// The reward was given: the next one in order comes after a period.
		/// </summary>
		public void DoneRedeem()
		{
			order = (order + 1) % rewards.Length;
			StartPeriod();
		}

		/// <summary>
		/// The reward was taken without the store giving it: the order stays, and the next reward
		/// comes after a period.
		/// </summary>
		public void DoneConsume()
		{
			StartPeriod();
		}

		void StartPeriod()
		{
			nextRewardTicks = TimeKeeper.Now().Ticks + (long)period * TimeSpan.TicksPerSecond;
		}

		public bool UpdateParamFromRemote(string[] path, int idx, object value)
		{
			switch (path[idx])
			{
			case "period": period = (int)(long)value; break;
			default: return false;
			}
			return true;
		}
	}
}
