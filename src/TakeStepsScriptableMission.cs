/*
 * Mission asset that creates a fresh MOC_TakeSteps checker for each call.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "TakeStepsScriptableMission", menuName = "Mission/TakeStepsScriptableMission")]
public class TakeStepsScriptableMission : ScriptableMission
{
	public override MissionObjectiveChecker CreateChecker()
	{
		return new MOC_TakeSteps();
	}
};
