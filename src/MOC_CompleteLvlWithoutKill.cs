/*
 * Counts zones finished with no enemy killed. Any onEnemyKilled sets a flag, onStartReplay clears
 * it, and on end ball killed one step is given if the flag is clear.
 */
using UnityEngine;

using TaldeDex;
using TaldeDex.Internal;

public class MOC_CompleteLvlWithoutKill : MissionObjectiveChecker {

	bool anyKill = false;

	public override void Ini(Mission mission) {
		EventDispatcher.onEnemyKilled += onEnemyKilled;
		EventDispatcher.onEndBallKilled += onEndBallKilled;
		EventDispatcher.onStartReplay += onStartReplay;
    }

    public override void End() {
		EventDispatcher.onEnemyKilled -= onEnemyKilled;
		EventDispatcher.onEndBallKilled -= onEndBallKilled;
		EventDispatcher.onStartReplay -= onStartReplay;
		   }

    public override void Update() { }

	private void onEnemyKilled(GameObject go)
	{
		anyKill = true;
	}

	private void onStartReplay()
	{
		anyKill = false;
	}

	private void onEndBallKilled()
	{
		if (!anyKill && onProgressIncrement != null)
		{
			onProgressIncrement();
		}
		// Cleared even when nothing listens, so each zone starts without kills.
		anyKill = false;
	}
}
