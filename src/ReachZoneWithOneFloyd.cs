/*
 * Mission asset that builds a MOC_CompleteZonesWithoutDie checker for the configured zones count.
 */
using UnityEngine;
using TaldeDex;

[CreateAssetMenu(fileName = "ReachZoneWithOneFloyd", menuName = "Mission/ReachZoneWithOneFloyd")]
public class ReachZoneWithOneFloyd : ScriptableMission
{
	[Space]
	public int zones = 1;

	public override MissionObjectiveChecker CreateChecker()
	{
		return new MOC_CompleteZonesWithoutDie(zones);
	}
};
