/*
 * Turns each coin gain into that many single steps, so gaining 50 coins calls onProgressIncrement
 * 50 times; the update flag is ignored.
 */
using UnityEngine;

using TaldeDex;
using TaldeDex.Internal;

public class MOC_GainXCoins : MissionObjectiveChecker {


	public override void Ini(Mission mission) {
		EventDispatcher.onCoinGained += onCoinsGained;

	}

	public override void End() {
		EventDispatcher.onCoinGained -= onCoinsGained;
	}

	public override void Update() { }

	private void onCoinsGained(int quantity, bool update)
	{
		if (onProgressIncrement != null)
		{			
			for(int i = 0 ; i < quantity; i++)
			{
				onProgressIncrement();	
			}

		}
	}
}
