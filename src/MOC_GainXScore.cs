/*
 * Gives one progress step per score point per ScoreGained event, so 300 points means 300 calls;
 * zero or negative amounts give none.
 */
using UnityEngine;

using TaldeDex;
using TaldeDex.Internal;

public class MOC_GainXScore : MissionObjectiveChecker {


	public override void Ini(Mission mission) {
		EventDispatcher.onScoreGained += onScoreGained;

	}

	public override void End() {
		EventDispatcher.onScoreGained -= onScoreGained;
	}

	public override void Update() { }

	private void onScoreGained(int quantity)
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
