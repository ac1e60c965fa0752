/*
 * Once the feature purchase completes, has the FloydSelector singleton re-check the disable-timers
 * feature and resets the store's "boss_stack" game timer.
 */
using UnityEngine;

public class BuyDisableTimersFeatureButton : BuyFeatureButton 
{
	private const string BOSS_TIMER = "boss_stack";

	protected override void OnFeatureUnlocked ()
	{
		base.OnFeatureUnlocked ();
		
		Singleton<FloydSelector>.GetInstance().CheckForDisableTimersFeature();
		
		TaldeDex.IStore store = TaldeDex.Services.GetInstance().GetStore();
		TaldeDex.IGameTimer boostTimer = store.GetTimer(BOSS_TIMER);
		store.ResetGameTimer(boostTimer);
	}
}
