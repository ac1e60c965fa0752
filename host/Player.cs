// The start's stand-in for the player's hands: what a tap on the screen would reach.
using UnityEngine;

public static class Player
{
	// The main menu is up: the Main scene is active and its floyd selector idle.
	public static bool MainMenuReady()
	{
		FloydSelector selector = Singleton<FloydSelector>.GetInstance();
		return selector != null && selector.state == FloydSelector.State.Idle
			&& UnityEngine.SceneManagement.SceneManager.GetActiveScene().name == "Main";
	}

	// Picks a floyd in the selector, as a tap on its bubble does, and starts the run.
	public static bool StartRun(AvatarSpawner.FloydKind floyd)
	{
		return false;
	}
}
