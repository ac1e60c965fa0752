/*
 * Mission asset that creates a MOC_WakeUpFloyd checker for each call.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "WakeUpFloydsMission", menuName = "Mission/WakeUpFloydsMission")]
public class WakeUpFloydsMission : ScriptableMission
{
	public override MissionObjectiveChecker CreateChecker()
	{
		return new MOC_WakeUpFloyd();
	}
};
