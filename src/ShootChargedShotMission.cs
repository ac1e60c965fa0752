/*
 * Mission asset that creates a MOC_ShootChargedShot checker for each call.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "ShootChargedShot", menuName = "Mission/ShootChargedShot")]
public class ShootChargedShotMission : ScriptableMission
{
	public override MissionObjectiveChecker CreateChecker()
	{
		return new MOC_ShootChargedShot();
	}
};
