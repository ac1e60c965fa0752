/*
 * When a combo reaches at least the mission's Final value, progress grows by the whole combo. With
 * Final at 10, a combo of 12 gives 12 steps and a combo of 9 gives none.
 */
using UnityEngine;

using TaldeDex;
using TaldeDex.Internal;

public class MOC_GetAxYCombo : MissionObjectiveChecker {
	
	int currentGoal;

	public override void Ini(Mission mission) {
		EventDispatcher.onComboReached += ComboReached;
		currentGoal = mission.Final;
	}

	public override void End() {
		EventDispatcher.onComboReached -= ComboReached;
	}

	public override void Update() { }

	private void ComboReached(int combo)
	{
		if ( (onProgressIncrement != null) && (combo >= currentGoal) )
		{			
			for(int i = 0 ; i < combo; i++)
			{
				onProgressIncrement();	
			}

		}
	}

}
