/*
 * Gives one progress step when the end ball is killed while the death timer reads exactly 1; any
 * other value, such as 0 or 2, gives nothing.
 */
using UnityEngine;

using TaldeDex;
using TaldeDex.Internal;

public class MOC_CompleteZoneWithOneSecond : MissionObjectiveChecker {


	public override void Ini(Mission mission) {
		EventDispatcher.onEndBallKilled += ZoneCompleted;
	}

	public override void End() {
		EventDispatcher.onEndBallKilled -= ZoneCompleted;
	}

	public override void Update() { }

	private void ZoneCompleted()
	{
		if (onProgressIncrement != null && Singleton<DeathTimer>.GetInstance().GetTimeLeft() == 1)
		{
			onProgressIncrement();	
		}
	}


}
