/*
 * Tracks whether the player has won the store's daily entry "reward", and redeems it. Awake
 * fetches the store and that daily entry, then subscribes to the space-timey death event. A caught
 * death marks the reward won. An uncaught one consumes the day's daily entry. GainReward redeems
 * only after a win.
 */
using UnityEngine;
using TaldeDex;
using System;

public class DailyReward : Singleton<DailyReward> {

	const string DAILY_ID = "reward";

	IStore store;
	IGameDaily daily;

	bool rewardGained = false;

	public bool rewardAvailable {
		get { 
			// True only while the store reports a reward and it has not already been won and left
			// waiting to be redeemed.
			return daily.HaveReward () && !rewardGained; 
		}
	}

	protected override void Awake ()
	{
		base.Awake ();
		store = Services.GetInstance ().GetStore ();
		daily = store.GetDaily (DAILY_ID);
		EventDispatcher.onSpaceTimeyDie += OnSpaceTimeyDie;
		rewardGained = false;
	}

	protected override void OnDestroy ()
	{
		base.OnDestroy ();
		EventDispatcher.onSpaceTimeyDie -= OnSpaceTimeyDie;
	}

	void OnSpaceTimeyDie (bool cought)
	{
		if (cought) {
			rewardGained = true;
		} else {
			store.ConsumeDaily (daily);
		}
	}

	public bool IsRewardWon ()
	{
		return rewardGained;
	}

	public bool GainReward ()
	{
		if (!rewardGained) {
			return false;
		}
		// The flag is cleared before redeeming, so a second call returns false whatever
		// RedeemDaily returned.
		rewardGained = false;
		return store.RedeemDaily (daily);
	}

	public ProductListing[] GetRewards ()
	{
		string[] rewards = daily.GetRewardsSku ();
		ProductListing[] result = new ProductListing[rewards.Length];
		for (int i = 0; i < rewards.Length; i++) {
			result [i] = store.GetProductListing (rewards [i]);
		}
		return result;
	}

	public TimeSpan GetTimer ()
	{
		return daily.TimeToNextReward ();
	}

	public int GetCurrentRewardIndex ()
	{
		return daily.RewardOrder ();
	}
}
