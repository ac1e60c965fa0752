/*
 * Gives one progress step each time the end ball is killed, meaning every completed zone, while a
 * listener is attached.
 */
using UnityEngine;

using TaldeDex;
using TaldeDex.Internal;

public class MOC_CompleteZones : MissionObjectiveChecker {


	public override void Ini(Mission mission) {
		EventDispatcher.onEndBallKilled += ZoneCompleted;
	}

	public override void End() {
		EventDispatcher.onEndBallKilled -= ZoneCompleted;
	}

	public override void Update() { }

	private void ZoneCompleted()
	{
		if (onProgressIncrement != null)
		{
			onProgressIncrement();	
		}
	}


}
