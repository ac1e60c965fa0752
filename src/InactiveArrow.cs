/*
 * Plays an arrow animation when the player has not moved forward along z for inactiveTime seconds.
 * Gameplay events switch it between two modes: playing, where the arrow is visible and the timer
 * runs, and stand-by, where it is hidden and held in the Still state. playing starts false, so
 * nothing is timed until Replay or a resume event.
 */
using System.Collections;
using UnityEngine;

public class InactiveArrow : MonoBehaviour
{
	private static int moveArrowHash = Animator.StringToHash("Go");
	private static int stillHash = Animator.StringToHash("Still");

	[TaldeDex.GameDesignParam("GAME", Help = "Inactive time before spawner is enabled.")]
	private static float inactiveTime = 3.5f;

	private Animator animator;
	private Transform playerTransform;
	private bool playing;
	private float inactiveTimer;
	private CanvasGroup canvasGroup;
	private Vector3 lastAvPos = Vector3.zero;

	static InactiveArrow()
	{
		TaldeDex.RemoteGameDesign.ProcessStaticParams(typeof(InactiveArrow));
	}

	void Start()
	{
		canvasGroup = GetComponent<CanvasGroup>();
		animator = GetComponent<Animator>();
		EventDispatcher.onStartReplay += Replay;
		EventDispatcher.onStartRewind += StandBy;
		EventDispatcher.onEndBallKilled += StandBy;
		EventDispatcher.onEndBallSwitchDown += StandBy;
		EventDispatcher.onEndBallSwitchUp += Resume;
		EventDispatcher.onPlayerEnteredBossArea += StandBy;
		EventDispatcher.onBossDie += Resume;
		EventDispatcher.onGameOver += StandBy;
		EventDispatcher.onGameOverToMainMenu += StandBy;
	}

	void OnDestroy()
	{
		EventDispatcher.onStartReplay -= Replay;
		EventDispatcher.onStartRewind -= StandBy;
		EventDispatcher.onEndBallKilled -= StandBy;
		EventDispatcher.onEndBallSwitchDown -= StandBy;
		EventDispatcher.onEndBallSwitchUp -= Resume;
		EventDispatcher.onPlayerEnteredBossArea -= StandBy;
		EventDispatcher.onBossDie -= Resume;
		EventDispatcher.onGameOver -= StandBy;
		EventDispatcher.onGameOverToMainMenu -= StandBy;
	}

	void Update()
	{
		if (playerTransform != null && playing)
		{
			CheckYPlayerPosition();
			// The timer advances only after the player transform has been found.
			inactiveTimer += Time.deltaTime;
		}
		if (inactiveTimer >= inactiveTime && playing)
		{
			// Resetting after each play repeats the arrow every inactiveTime seconds while the
			// player stays put, for example at 3.5, 7 and 10.5 seconds.
			inactiveTimer = 0.0f;
			PlayArrow();
		}
	}

	private void PlayArrow()
	{
		animator.SetTrigger(moveArrowHash);
	}

	private IEnumerator FindPlayerTransform()
	{
		// The avatar is looked up 0.1 seconds after the replay starts, measured in scaled time.
		yield return new WaitForSeconds(0.1f);
		playerTransform = Avatar.GetInputControlledAvatar().transform;
	}

	private void CheckYPlayerPosition()
	{
		if (playerTransform == null)
			return;

		// Any forward step along z restarts the inactivity count; moving back or sideways does
		// not.
		if (playerTransform.position.z > lastAvPos.z)
		{
			inactiveTimer = 0.0f;
		}
		lastAvPos = playerTransform.position;
	}



	private void Replay()
	{
		playerTransform = null;
		StartCoroutine(FindPlayerTransform());
		Resume();
	}

	private void StandBy(Area area)
	{
		StandBy();
	}

	private void StandBy()
	{
		canvasGroup.alpha = 0;
		playing = false;
		animator.Play(stillHash);
	}

	void Resume(GameObject go)
	{
		//This method is triggered by the boss death event.
		Resume();
	}

	private void Resume()
	{
		canvasGroup.alpha = 1;
		playing = true;
	}

}
