using UnityEngine;

using TaldeDex;
using TaldeDex.Internal;

/// <summary>
/// One progress step per floyd woken up, whatever the floyd and the currency that paid for it.
/// </summary>
public class MOC_WakeUpFloyd : MissionObjectiveChecker {

	public override void Ini(Mission mission) {
		EventDispatcher.onWakeUpFloyd += onWakeUpFloyd;
	}

	public override void End() {
		EventDispatcher.onWakeUpFloyd -= onWakeUpFloyd;
	}

	public override void Update() { }

	private void onWakeUpFloyd(AvatarSpawner.FloydKind kind, string currency)
	{
		if (onProgressIncrement != null)
		{
			onProgressIncrement();
		}
	}
}
