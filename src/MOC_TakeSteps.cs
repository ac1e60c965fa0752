/*
 * Every move adds one progress step while a mission callback is set. Ini adds one handler to the
 * four player-move events, and End removes it from the same four.
 */
using UnityEngine;

using TaldeDex;
using TaldeDex.Internal;

/// <summary>
/// One progress step per player move in any of the four directions.
/// </summary>
public class MOC_TakeSteps : MissionObjectiveChecker {

	public override void Ini(Mission mission) {
		EventDispatcher.onPlayerMoveForward += onPlayerMove;
		EventDispatcher.onPlayerMoveBack += onPlayerMove;
		EventDispatcher.onPlayerMoveLeft += onPlayerMove;
		EventDispatcher.onPlayerMoveRight += onPlayerMove;
	}

	/// <summary>
	/// End must remove the handler from each event Ini added it to, or that static event keeps
	/// calling it after the mission ends.
	/// </summary>
	public override void End() {
		EventDispatcher.onPlayerMoveForward -= onPlayerMove;
		EventDispatcher.onPlayerMoveBack -= onPlayerMove;
		EventDispatcher.onPlayerMoveLeft -= onPlayerMove;
		EventDispatcher.onPlayerMoveRight -= onPlayerMove;
	}

	public override void Update() { }

	private void onPlayerMove()
	{
		if (onProgressIncrement != null)
		{
			onProgressIncrement();
		}
	}
}
