/*
 * Base for mission checkers: Ini hooks game events, End unhooks them, and progress is reported one
 * unit per onProgressIncrement call.
 */
using UnityEngine;
using System;

using TaldeDex;
using TaldeDex.Internal;

public abstract class MissionObjectiveChecker {

	public Action onProgressIncrement;

	public abstract void Ini(Mission mission);

	public abstract void Update();

	public abstract void End();

}
