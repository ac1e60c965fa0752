/*
 * Mission asset that creates a fresh MOC_ReachXMultiplier checker each time one is asked for.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "ReachXMultiplierScriptableMission", menuName = "Mission/ReachXMultiplierScriptableMission")]
public class ReachXMultiplierMission : ScriptableMission
{
	public override MissionObjectiveChecker CreateChecker()
	{
		return new MOC_ReachXMultiplier();
	}
};
