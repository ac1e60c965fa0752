/*
 * Turns each gem gift into one step per gem, so 5 gems give 5 calls; the location and update
 * values are ignored.
 */
using UnityEngine;

using TaldeDex;
using TaldeDex.Internal;

public class MOC_GainXGems : MissionObjectiveChecker {
	
	public override void Ini(Mission mission) {
		EventDispatcher.onGemGifted += onGemsGained;

	}

	public override void End() {
		EventDispatcher.onGemGifted -= onGemsGained;
	}

	public override void Update() { }

	private void onGemsGained(int quantity, string location, bool update)
	{
		if (onProgressIncrement != null)
		{			
			for(int i = 0 ; i < quantity; i++)
			{
				onProgressIncrement();	
			}

		}
	}


}
