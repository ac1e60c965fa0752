/*
 * Declares the callback type and trigger values used for sending custom dimensions.
 */
namespace TaldeDex {
public delegate void CustomDimensionCallback(CustomDimensionTrigger trigger, IGameMetrics metrics, string data);

public enum CustomDimensionTrigger {
	Constructor,
	EnterScreen,
	LevelAchieved,
	RemoteParamsVersion,
	NoMoreTimers
}
} //namespace TaldeDex
