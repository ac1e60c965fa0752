using UnityEngine;

using TaldeDex;
using TaldeDex.Internal;

/// <summary>
/// One progress step per level qualified with the given rank. The rank arrives upper-cased from
/// ScoreRankScriptableMission, and the qualified rank is upper-cased before comparing.
/// </summary>
public class MOC_LevelRank : MissionObjectiveChecker {

	private string rank;

	public MOC_LevelRank(string rank)
	{
		this.rank = rank;
	}

	public override void Ini(Mission mission) {
		EventDispatcher.onLevelQualified += onLevelQualified;
	}

	public override void End() {
		EventDispatcher.onLevelQualified -= onLevelQualified;
	}

	public override void Update() { }

	private void onLevelQualified(string qualifiedRank)
	{
		if (onProgressIncrement != null && qualifiedRank.ToUpper() == rank)
		{
			onProgressIncrement();
		}
	}
}
