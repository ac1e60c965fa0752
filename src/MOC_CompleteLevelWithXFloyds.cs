/*
 * When the end ball is killed, gives one progress step per avatar if the number of avatars spawned
 * equals the mission's Final value.
 */
using UnityEngine;

using TaldeDex;
using TaldeDex.Internal;

public class MOC_CompleteLevelWithXFloyds : MissionObjectiveChecker {

	private int floydsQuantity;

	public override void Ini(Mission mission) {
		EventDispatcher.onEndBallKilled += onEndBallKilled;
		floydsQuantity = mission.Final;
	}

	public override void End() {
		EventDispatcher.onEndBallKilled -= onEndBallKilled;
	}

	public override void Update() { }

	private void onEndBallKilled()
	{
		if (onProgressIncrement != null)
		{
			// With Final at 3, spawning 3 avatars gives 3 steps; 2 or 4 give none.
			if(floydsQuantity == AvatarSpawner.lastAvatarSpawned)
			{
				for(int i = 0 ; i < floydsQuantity; i++)
				{
					onProgressIncrement();	
				}
			}		

		}
	}


}
