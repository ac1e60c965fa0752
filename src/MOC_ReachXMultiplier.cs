using UnityEngine;

using TaldeDex;
using TaldeDex.Internal;

/// <summary>
/// Multipliers below Final add nothing; a multiplier that reaches it adds its full value, as combos
/// do in MOC_GetAxYCombo.
/// </summary>
public class MOC_ReachXMultiplier : MissionObjectiveChecker {

	int currentGoal;

	public override void Ini(Mission mission) {
		EventDispatcher.onMultiplierApplied += MultiplierApplied;
		currentGoal = mission.Final;
	}

	public override void End() {
		EventDispatcher.onMultiplierApplied -= MultiplierApplied;
	}

	public override void Update() { }

	private void MultiplierApplied(int multiplier)
	{
		if ( (onProgressIncrement != null) && (multiplier >= currentGoal) )
		{
			for(int i = 0 ; i < multiplier; i++)
			{
				onProgressIncrement();
			}
		}
	}
}
