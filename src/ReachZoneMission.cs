/*
 * Mission asset that creates a fresh MOC_ReachZone checker for each call.
 */
using UnityEngine;
using TaldeDex;

[CreateAssetMenu(fileName = "ReachZoneMission", menuName = "Mission/ReachZoneMission")]
public class ReachZoneMission : ScriptableMission
{
	public override MissionObjectiveChecker CreateChecker()
	{
		return new MOC_ReachZone();
	}
};
