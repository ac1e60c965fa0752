/*
 * Gives one progress step for each achievement kill whose id matches the constructor's mobId once
 * both are lowercased, so case differences do not matter.
 */
using UnityEngine;
using System;

using TaldeDex;
using TaldeDex.Internal;

public class MOC_KillAchievementMobsWithID : MissionObjectiveChecker {

	string mobId = string.Empty;

	public MOC_KillAchievementMobsWithID(string mobId)
	{
		this.mobId = mobId;
	}

	public override void Ini(Mission mission) {
		EventDispatcher.onKilledForAchievement += onKilledForAchievement;
	}

	public override void End() {
		EventDispatcher.onKilledForAchievement -= onKilledForAchievement;
	}

	public override void Update() { }
		
	private void onKilledForAchievement(string id)
	{
		if(onProgressIncrement != null && id.ToLower().Equals(mobId.ToLower()))
		{
			onProgressIncrement();	
		}
	}


}
