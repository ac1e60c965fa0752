using UnityEngine;

using TaldeDex;
using TaldeDex.Internal;

/// <summary>
/// Progress follows the highest zone reached: when a level has been generated, the steps between
/// the progress and the new zone number are added, so reaching zone 7 with progress 4 adds 3.
/// </summary>
public class MOC_ReachZone : MissionObjectiveChecker {

	private Mission mission;

	public override void Ini(Mission mission) {
		EventDispatcher.onLevelGenerated += onLevelGenerated;
		this.mission = mission;
	}

	public override void End() {
		EventDispatcher.onLevelGenerated -= onLevelGenerated;
	}

	public override void Update() { }

	private void onLevelGenerated(int levelType)
	{
		if (onProgressIncrement != null)
		{
			int steps = Singleton<LevelInfo>.GetInstance().GetZoneNumber() - mission.Progress;
			for (int i = 0; i < steps; i++)
			{
				onProgressIncrement();
			}
		}
	}
}
