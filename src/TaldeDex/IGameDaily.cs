using System;

namespace TaldeDex
{
	/// <summary>
	/// A reward that comes back once per period. Its reward skus are given in order, one per
	/// period, starting again from the first after the last.
	/// </summary>
	public interface IGameDaily
	{
		bool HaveReward();

		string RewardSku();

		string[] GetRewardsSku();

		TimeSpan TimeToNextReward();

		int RewardOrder();
	}
}
