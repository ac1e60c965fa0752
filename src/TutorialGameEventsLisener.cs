/*
 * Turns gameplay events from EventDispatcher into triggers on the tutorial manager's animator, so
 * the tutorial state machine advances on what the player does. Handlers are attached in Start and
 * detached in OnDestroy, one removal for each subscription. Each handler goes through
 * TutorialManager.SetTrigger, which records the hash so ResetAllTriggers can clear it later. The
 * end-ball switch is the only event that is delayed.
 */
using System.Collections;
using UnityEngine;

public class TutorialGameEventsLisener : MonoBehaviour
{
	/// <summary>
	/// Parameter hashes are computed once for the class; the strings must match trigger names in
	/// the tutorial animator controller.
	/// </summary>
	private static int floydSelectedHash = Animator.StringToHash("FloydSelected");

	private static int levelCompletedHash = Animator.StringToHash("LevelCompleted");

	private static int onEndBallSwitchDownHash = Animator.StringToHash("OnEndBallSwitchDown");

	private static int moveTapHash = Animator.StringToHash("MoveTap");

	private static int moveSwipeLHash = Animator.StringToHash("MoveSwipeL");

	private static int moveSwipeRHash = Animator.StringToHash("MoveSwipeR");

	private static int moveSwipeDHash = Animator.StringToHash("MoveSwipeD");

	private static int playerDie = Animator.StringToHash("OnPlayerDie");

	private static int endRewind = Animator.StringToHash("OnEndRewind");

	private static int onStartReplayHash = Animator.StringToHash("OnStartReplay");

	private static int onChangeSceneHash = Animator.StringToHash("OnChangeScene");

	private static int onAllPopupClosedHash = Animator.StringToHash("OnAllPopupClosed");

	private void Start()
	{
		EventDispatcher.onAvatarSelected += onAvatarSelected;
		EventDispatcher.onEndBallKilled += onEndBallKilled;
		EventDispatcher.onEndBallSwitchDown += onEndBallSwitchDown;
		EventDispatcher.onPlayerMoveForward += onPlayerMoveForward;
		EventDispatcher.onPlayerMoveBack += onPlayerMoveBack;
		EventDispatcher.onPlayerMoveLeft += onPlayerMoveLeft;
		EventDispatcher.onPlayerMoveRight += onPlayerMoveRight;
		EventDispatcher.onPlayerDie += onPlayerDie;
		EventDispatcher.onEndRewind += onEndRewind;
		EventDispatcher.onChangeScene += onChangeScene;
		EventDispatcher.onAllPopupClosed += onAllPopupClosed;
		EventDispatcher.onStartReplay += onStartReplay;
	}

	/// <summary>
	/// Every subscription from Start is removed here; without that, the static events would keep
	/// calling handlers on a destroyed component.
	/// </summary>
	private void OnDestroy()
	{
		EventDispatcher.onAvatarSelected -= onAvatarSelected;
		EventDispatcher.onEndBallKilled -= onEndBallKilled;
		EventDispatcher.onEndBallSwitchDown -= onEndBallSwitchDown;
		EventDispatcher.onPlayerMoveForward -= onPlayerMoveForward;
		EventDispatcher.onPlayerMoveBack -= onPlayerMoveBack;
		EventDispatcher.onPlayerMoveLeft -= onPlayerMoveLeft;
		EventDispatcher.onPlayerMoveRight -= onPlayerMoveRight;
		EventDispatcher.onPlayerDie -= onPlayerDie;
		EventDispatcher.onEndRewind -= onEndRewind;
		EventDispatcher.onChangeScene -= onChangeScene;
		EventDispatcher.onAllPopupClosed -= onAllPopupClosed;
		EventDispatcher.onStartReplay -= onStartReplay;
	}

	private void onStartReplay()
	{
		Singleton<TutorialManager>.GetInstance().SetTrigger(onStartReplayHash);
	}

	private void onAvatarSelected()
	{
		Singleton<TutorialManager>.GetInstance().SetTrigger(floydSelectedHash);
	}

	private void onEndBallKilled()
	{
		Singleton<TutorialManager>.GetInstance().SetTrigger(levelCompletedHash);
	}

	private void onEndBallSwitchDown()
	{
		StartCoroutine(SendEndBallSwitch());
	}

	/// <summary>
	/// Waits half a second of unscaled time, so the delay still elapses while the game's time scale
	/// is zero; if this object is destroyed or disabled first, the coroutine stops and the trigger
	/// is never sent.
	/// </summary>
	private IEnumerator SendEndBallSwitch()
	{
		yield return new WaitForSecondsRealtime(0.5f);
		Singleton<TutorialManager>.GetInstance().SetTrigger(onEndBallSwitchDownHash);
	}

	/// <summary>
	/// Forward movement maps to the tap trigger and backward movement to the down swipe; left and
	/// right map to their own swipe triggers.
	/// </summary>
	private void onPlayerMoveForward()
	{
		Singleton<TutorialManager>.GetInstance().SetTrigger(moveTapHash);
	}

	private void onPlayerMoveBack()
	{
		Singleton<TutorialManager>.GetInstance().SetTrigger(moveSwipeDHash);
	}

	private void onPlayerMoveLeft()
	{
		Singleton<TutorialManager>.GetInstance().SetTrigger(moveSwipeLHash);
	}

	private void onPlayerMoveRight()
	{
		Singleton<TutorialManager>.GetInstance().SetTrigger(moveSwipeRHash);
	}

	private void onPlayerDie()
	{
		Singleton<TutorialManager>.GetInstance().SetTrigger(playerDie);
	}

	private void onEndRewind()
	{
		Singleton<TutorialManager>.GetInstance().SetTrigger(endRewind);
	}

	/// <summary>
	/// The scene name is ignored: any scene change fires the same trigger.
	/// </summary>
	private void onChangeScene(string sceneName)
	{
		Singleton<TutorialManager>.GetInstance().SetTrigger(onChangeSceneHash);
	}

	private void onAllPopupClosed()
	{
		Singleton<TutorialManager>.GetInstance().SetTrigger(onAllPopupClosedHash);
	}
}
