/*
 * Mission asset that builds a MOC_LevelRank checker, with the rank in upper case.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "ScoreRankScriptableMission", menuName = "Mission/ScoreRankScriptableMission")]
public class ScoreRankScriptableMission : ScriptableMission
{
	[Space]
	public string rank = string.Empty;

	public override MissionObjectiveChecker CreateChecker()
	{
		return new MOC_LevelRank(rank.ToUpper());
	}
};
