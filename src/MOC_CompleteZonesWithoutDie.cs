/*
 * Counts zones completed in a row without a player death. A death zeroes the streak at the next
 * end ball kill, and reaching the constructor's zones count gives one step and restarts the
 * streak.
 */
using UnityEngine;

using TaldeDex;
using TaldeDex.Internal;

public class MOC_CompleteZonesWithoutDie : MissionObjectiveChecker
{
	int counter = 0;
	bool death = false;

	private int zones = 1;

	public MOC_CompleteZonesWithoutDie(int zones)
	{
		this.zones = zones;
	}

	public override void Ini(Mission mission)
	{
		EventDispatcher.onPlayerDie += onPlayerDie;
		EventDispatcher.onEndBallKilled += onEndBallKilled;
	}

	public override void End()
	{
		EventDispatcher.onPlayerDie -= onPlayerDie;
		EventDispatcher.onEndBallKilled -= onEndBallKilled;
	}

	public override void Update() { }

	private void onPlayerDie()
	{
		death = true;
	}

	private void onEndBallKilled()
	{
		if (death)
		{
			counter = 0;
		}
		else
		{
			counter++;
		}

		death = false;

		// With zones at 2, clear then clear gives one step; clear, a death, then clear leaves
		// counter at 1.
		if (counter >= zones)
		{
			counter = 0;
			if (onProgressIncrement != null)
			{
				onProgressIncrement();
			}
		}
	}
}
