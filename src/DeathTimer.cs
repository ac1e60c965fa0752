/*
 * Counts down the time the player has to finish a level. When it runs out, it kills the controlled
 * avatar, shows the time-up label and sends a lost event. Elapsed seconds are compared against a
 * limit set when the level is generated, and the label shows the rounded-up remainder, with sound
 * and animation cues at CRITICAL_TIME or below. Game events drive the states: replay starts
 * counting forward, rewind runs time back toward zero, pauses nest by counter, and game over or
 * restart disables the component.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using TaldeDex;

public class DeathTimer : Singleton<DeathTimer> {

	private const string TIMER_LESS3_SFX_EVENT = "ui_time_runs";
	private const string TIME_UP_SFX_EVENT = "ui_display_time_up";

	private const string DOUBLE_TIME_FEATURE = "double_time";

	private enum RunningState { Forward, Backward, Paused, Finished };
    [GameDesignParam("GAME", Help="Time to kill the player.")]
	static float timeToDie = 15;

	[SerializeField] private bool addOnCheckpoint;

	public const int CRITICAL_TIME = 3;

	private static int stopHash      = Animator.StringToHash("Stop");
	private static int lastSecondsHash = Animator.StringToHash("LastSeconds");
	private static int bumpHash      = Animator.StringToHash("Bump");

	float elapsedTime;
	List<Avatar> avatars;
	RunningState state;

	Avatar mainAvatar;

	[SerializeField] Text timeLabel = null;

	int pausedCounter = 0;
	int lastRemainingTime;

	TimeUPLabel timeUpLabel;

	Animator timerAnimator;

	float currentTimeToDie;

	bool doubleTime;

	static DeathTimer(){
		RemoteGameDesign.ProcessStaticParams(typeof(DeathTimer));
	}

	override protected void Awake() {
		base.Awake();

		EventDispatcher.onStartRewind += Rewind;
		EventDispatcher.onStartReplay += Restart;
		EventDispatcher.onNewControlledAvatar += SetMainAvatar;
		EventDispatcher.onNewLevel += NewLevel;
		EventDispatcher.onGameOver += GameOver;
		EventDispatcher.onRestart += GameOver;
		EventDispatcher.onEndBallKilled += TimeUP;
		EventDispatcher.onLevelGenerated += LevelGenerated;
	}

	void Start() {
		// Stays disabled, so Update does nothing, until a replay event calls Restart.
		enabled = false;
		timeLabel.text = string.Empty;
		timerAnimator = timeLabel.GetComponent<Animator>();
		timeUpLabel = FindObjectOfType<TimeUPLabel>();
		CheckForDoubleTimeFeature();
	}

	override protected void OnDestroy() {
		base.OnDestroy ();

		EventDispatcher.onStartRewind -= Rewind;
		EventDispatcher.onStartReplay -= Restart;
		EventDispatcher.onNewControlledAvatar -= SetMainAvatar;
		EventDispatcher.onNewLevel -= NewLevel;
        EventDispatcher.onGameOver -= GameOver;
        EventDispatcher.onRestart -= GameOver;
        EventDispatcher.onEndBallKilled -= TimeUP;
		EventDispatcher.onLevelGenerated -= LevelGenerated;
	}

	private void LevelGenerated( int levelType ){
		int levelSpecificTime = Singleton<LevelInfo>.GetInstance().GetLevelTime();
		if(levelSpecificTime > 0){
			// A positive level time overrides the default; zero or less falls back to timeToDie.
			currentTimeToDie = levelSpecificTime;
		}else{
			currentTimeToDie = timeToDie;
		}
	}

	private void NewLevel() {
		if ( addOnCheckpoint ){
			// Example: with a limit of 15 and 10 seconds elapsed, the limit becomes 20 and elapsed
			// time stays at 10, leaving 10 seconds.
			currentTimeToDie += currentTimeToDie - elapsedTime;
		} else {
			elapsedTime = 0f;
		}
	}

	private void Restart() {
		CheckForDoubleTimeFeature();
		enabled = true;
		state = RunningState.Forward;
		elapsedTime = 0f;
	}

	private void Rewind() {
		timerAnimator.SetTrigger(stopHash);
		pausedCounter = 0;
		state = RunningState.Backward;
	}

	private void TimeUP() {
		state = RunningState.Finished;
	}

	public void PauseTimer() {
		// Only a forward-running timer pauses, but every call raises the counter, so each pause
		// needs a matching resume.
		if ( pausedCounter == 0 && state == RunningState.Forward ) {
			state = RunningState.Paused;
		}
		pausedCounter++;
	}

	public void ResumeTimer() {
		pausedCounter--;
		// Only a paused timer runs again: never a rewind in progress or a finished timer.
		if ( pausedCounter == 0 && state == RunningState.Paused ) {
			state = RunningState.Forward;
		}
	}

	private void SetMainAvatar(Avatar avatar) {
		mainAvatar = avatar;
	}

	private void GameOver() {
		enabled = false;
	}

	private bool IsOnFirstTutorial(){
		return Singleton<LevelInfo>.GetInstance().InTutorial() && Singleton<LevelInfo>.GetInstance().GetFixedLevelNumber() == 1;
	}

	void Update () {
		if ( state == RunningState.Forward ) {
			elapsedTime += Time.deltaTime;

			// The first tutorial level never times out, and its displayed count is held at 1
			// below.
			if ( elapsedTime >= currentTimeToDie && !IsOnFirstTutorial() ){
                // Finished is set first so this branch runs once per run.
                state = RunningState.Finished;
                mainAvatar.Die(true);
				TaldeDex.Services.GetInstance().GetAnalytics().SendEvent("Lost", "Time", mainAvatar.FloydType, 0);
				timeUpLabel.ShowLabel();
				WwiseEventManager.SendSFXEvent(TIME_UP_SFX_EVENT, gameObject);
            }
		}

		if ( state == RunningState.Backward) {
			elapsedTime -= Time.deltaTime;
			if ( elapsedTime < 0f ) {
				elapsedTime = 0f;
			}
		}

		// Example: a limit of 15 with 12.2 seconds elapsed leaves 2.8, shown as 3, which triggers
		// the critical cues while running forward.
		int remainingTime = Mathf.CeilToInt(currentTimeToDie - elapsedTime);

		if(IsOnFirstTutorial() && remainingTime < 1){
			remainingTime = 1;
		}

		// The label and cues update only when the whole-second value changes, not every frame.
		if ( remainingTime != lastRemainingTime ) {
			if ( remainingTime <= CRITICAL_TIME && state == RunningState.Forward ) {
				WwiseEventManager.SendSFXEvent(TIMER_LESS3_SFX_EVENT, gameObject);
				timerAnimator.SetTrigger(lastSecondsHash);
				EventDispatcher.DeathTimerCritical(remainingTime);
			}
			else if ( timerAnimator.gameObject.activeSelf ) {
				timerAnimator.SetTrigger(stopHash);
			}
			timeLabel.text = remainingTime.ToString();
			lastRemainingTime = remainingTime;
		}
	}

	public void AddTime(float amount) {
		// Adding time lowers elapsed time, so the remaining count can exceed the level limit.
		elapsedTime -= amount;
		timerAnimator.SetTrigger(bumpHash);
	}

	public int GetTimeLeft() {
		return lastRemainingTime;
	}

	public Text GetTimeLabel() {
		return timeLabel;
	}

	public bool DoubleTimeActivated() {
		return doubleTime;
	}

	public void CheckForDoubleTimeFeature() {
		doubleTime = GamePlayBoosters.IsDoubleTimeActive();
	}
}
