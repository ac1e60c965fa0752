/*
 * Toggles its GameObject on game-flow events. Replay start applies visible; rewind end and restart
 * apply visibleOnSelection; game over applies the opposite of visible; and a killed end ball
 * applies visibleOnIntermission. Start applies the stopped state.
 */
using UnityEngine;
public class VisibleWhenPlaying : MonoBehaviour
{
	[SerializeField]
	private bool visibleOnIntermission;

	[SerializeField]
	private bool visible = true;

	[SerializeField]
	private bool visibleOnSelection = true;

	private void Awake()
	{
		// Subscribed in Awake and removed in OnDestroy, so the object still reacts while it is
		// inactive.
		EventDispatcher.onStartReplay += OnPlay;
		EventDispatcher.onEndRewind += OnSelection;
		EventDispatcher.onRestart += OnSelection;
		EventDispatcher.onGameOverToMainMenu += OnStop;
		EventDispatcher.onGameOver += OnStop;
		EventDispatcher.onEndBallKilled += OnFinishLvl;
	}

	private void Start()
	{
		OnStop();
	}

	private void OnDestroy()
	{
		EventDispatcher.onStartReplay -= OnPlay;
		EventDispatcher.onEndRewind -= OnSelection;
		EventDispatcher.onRestart -= OnSelection;
		EventDispatcher.onGameOverToMainMenu -= OnStop;
		EventDispatcher.onGameOver -= OnStop;
		EventDispatcher.onEndBallKilled -= OnFinishLvl;
	}

	private void OnPlay()
	{
		base.gameObject.SetActive(visible);
	}

	private void OnStop()
	{
		base.gameObject.SetActive(!visible);
	}

	private void OnSelection()
	{
		base.gameObject.SetActive(visibleOnSelection);
	}

	private void OnFinishLvl()
	{
		base.gameObject.SetActive(visibleOnIntermission);
	}
}
