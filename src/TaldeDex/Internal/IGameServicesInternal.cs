using System;

namespace TaldeDex.Internal
{
	/// <summary>
	/// The framework's side of game services: cloud game state and event counters.
	/// </summary>
	public interface IGameServicesInternal
	{
		IGameServices GetPublicInterface();
		void SaveGameState(TimeSpan playTime, string data);
		void LoadGameStateAsync();
		void EventIncrement(string id, int count);
	}
}
