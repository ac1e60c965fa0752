using System;

/// <summary>
/// Registered with SituationManager for one situation. When the situation is reached, the listener
/// with the highest priority runs and must call callback once, on every path, so the next listener
/// gets its turn.
/// </summary>
public interface ISituationListener
{
	void Run(SituationManager.Situations situation, Action<SituationManager.Situations, ISituationListener> callback);

	int GetPriority();
}
