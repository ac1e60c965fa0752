/*
 * Bridges EventDispatcher events to UnityEvents configured in the inspector, so scene objects can
 * react to game flow without code. Static flags, shared across instances and scene loads, track
 * whether the Main scene has been entered yet. Until it has, Start fires onFirstStart instead of
 * onStart, and a game state reset makes the next instance's Awake treat the Main scene as first
 * again.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.SceneManagement;

public class ControllerFromEvents : MonoBehaviour 
{
	public UnityEvent onFirstStart;
	public UnityEvent onStart;
	public UnityEvent onMainMenu;
	public UnityEvent onAvatarSelected;
	public UnityEvent onStartReplay;
	public UnityEvent onStartRewind;
	public UnityEvent onEndBallKilled;
	public UnityEvent onGameOver;

	private static bool firstMainScene = true;

	private static bool forceFirstMain = false;

	void Awake() 
	{	
		// GetPersistentEventCount counts only inspector-assigned listeners, so events filled only
		// at runtime are never hooked; OnDestroy removes all handlers anyway, which is a no-op for
		// ones never added.
		if(onMainMenu.GetPersistentEventCount() > 0) 
		{
			EventDispatcher.onGameOverToMainMenu += onMainMenu.Invoke;
		}
		if(onAvatarSelected.GetPersistentEventCount() > 0)
		{
			EventDispatcher.onAvatarSelected += onAvatarSelected.Invoke;
		}
		if(onStartReplay.GetPersistentEventCount() > 0)
		{
			EventDispatcher.onStartReplay += onStartReplay.Invoke;
		}
		if(onStartRewind.GetPersistentEventCount() > 0)
		{
			EventDispatcher.onStartRewind += onStartRewind.Invoke;
		}
		if(onEndBallKilled.GetPersistentEventCount() > 0)
		{
			EventDispatcher.onEndBallKilled += onEndBallKilled.Invoke;
		}
		if(onGameOver.GetPersistentEventCount() > 0)
		{
			EventDispatcher.onGameOver += onGameOver.Invoke;
		}
		
		// A reset requested by OnGameReset is consumed by the next Awake, putting first-run
		// behaviour back.
		if(forceFirstMain)
		{
			firstMainScene = true;//It's set from a static predicate which is not ready for the main scene yet.
			forceFirstMain = false;
		}

		if(firstMainScene)
		{
			EventDispatcher.onChangeScene += OnChangeScene;
		}
		EventDispatcher.onGameStateReset += OnGameReset;
	}

	/// <summary>
	/// Fires exactly one of onFirstStart or onStart, depending on the static first-scene flag.
	/// </summary>
	void Start () 
	{
		if(firstMainScene)
		{
			if(onFirstStart.GetPersistentEventCount() > 0)
			{
				onFirstStart.Invoke();
			}
		}
		else if(onStart.GetPersistentEventCount() > 0)
		{
			onStart.Invoke();
		}
	}
	
	void OnDestroy() 
	{
		EventDispatcher.onGameOverToMainMenu -= onMainMenu.Invoke;
		EventDispatcher.onAvatarSelected -= onAvatarSelected.Invoke;
		EventDispatcher.onStartReplay -= onStartReplay.Invoke;
		EventDispatcher.onStartRewind -= onStartRewind.Invoke;
		EventDispatcher.onEndBallKilled -= onEndBallKilled.Invoke;
		EventDispatcher.onGameOver -= onGameOver.Invoke;
		EventDispatcher.onChangeScene -= OnChangeScene;
		EventDispatcher.onGameStateReset -= OnGameReset;
	}

	/// <summary>
	/// Ignores the scene argument and checks the active scene name instead; the flag only ever goes
	/// from true to false here.
	/// </summary>
	private void OnChangeScene(string scene)
	{
		if(firstMainScene)
		{
			if(SceneManager.GetActiveScene().name == "Main")
			{
				firstMainScene = false;
			}
		}
	}

	private void OnGameReset()
	{
		forceFirstMain = true;
	}
}
