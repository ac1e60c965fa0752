/*
 * Runs a wall-clock countdown that calls EventDispatcher.GameOver at zero. It fills the zone, life
 * count and last-chance labels each time it is enabled. Awake subscribes to dispatcher events and
 * hides the object; Enter resets and shows it, Exit hides it. A lock counter, raised by popups and
 * ads, pauses the shown count, and unlocking rebases the start so paused time is skipped. Drag
 * events go to the FloydSelector.
 */
using TaldeDex;
using System;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class SelectionTimer : MonoBehaviour, IBeginDragHandler, IEndDragHandler, IDragHandler {
	private const string TIMER_TICK_SFX_EVENT = "ui_countdown_tick";
	private const string TIMER_TOCK_SFX_EVENT = "ui_countdown_tock";

	private const string SELECTIONSCREEN_MUSIC_EVENT = "music_countdown";

	private const string NUMBERS_FORMAT = "0";
	private const string ZONETIMES_TEXT_FORMAT = "{0:d2} {1:d2}";
	private const string LASTCHANCES_FORMAT = "LASTCHANCES_FORMAT";

	[SerializeField]
	private FloydSelector floydSelector;
	[SerializeField]
	private Text counterLabel;
	[SerializeField]
	private Text zoneText;
	[SerializeField]
	private Text totalTimesLabel;
	[SerializeField]
	private Text currentTimeLabel;
	[SerializeField]
	private GameObject lastChancesObject;
	[SerializeField]
	private Text lastChancesLabel;

	private DateTime startCountdown = DateTime.MinValue;
    private TimeSpan savedTime;
	private bool counting;
	private string zoneNumber;
	private string zone;
	private string lastChanceFormat;
	private string timeString = "TIME";
	private string lastChances = "LAST_CHANCES";
	private string lastChance = "LAST_CHANCE";
	/// <summary>
	/// The last-chance label appears once this many lives or fewer remain.
	/// </summary>
	private int lastChancesStart = 3;
	private float timeToGameOver = 20f;
	private int lastRemainingTime;
	private int timerLocked = 0;
    private bool reseted = false;

	private void OnEnable() {
        reseted = false;
		int currentAvatar = AvatarSpawner.lastAvatarSpawned;
		int totalAvatars = AvatarSpawner.GetInstance().GetTotalAvatars();
		// Total 5 with avatar 3 spawned leaves 2, which is shown through the localized format;
		// exactly 1 uses the singular text.
		int remainingAvatars = totalAvatars - currentAvatar;

		// Setting zone, current time and total time
		this.zoneNumber = LevelInfo.GetInstance().GetLevelLabelNumber();
		this.zone = LevelInfo.GetInstance().GetLevelLabelName();
		this.zoneText.text = string.Format(ZONETIMES_TEXT_FORMAT, this.zone, this.zoneNumber);
		this.currentTimeLabel.text = string.Format(ZONETIMES_TEXT_FORMAT, this.timeString, currentAvatar.ToString(NUMBERS_FORMAT));
		this.totalTimesLabel.text = totalAvatars.ToString(NUMBERS_FORMAT);

		// Setting last chances label
		if (remainingAvatars <= this.lastChancesStart) {
			this.lastChancesObject.SetActive(true);
			if (remainingAvatars == 1) {
				this.lastChancesLabel.text = this.lastChance;
			} else {
				this.lastChancesLabel.text = string.Format(this.lastChanceFormat, remainingAvatars, this.lastChances);
			}
		} else {
			this.lastChancesObject.SetActive(false);
		}
		
		PlatformServices.OnAdStarted += this.LockTimer;
        PlatformServices.OnAdEnded += this.UnlockTimer;
        // Handlers run in subscription order, so after an ad UnlockTimer restores the saved time
        // and ResetTimer then restarts from full.
        PlatformServices.OnAdEnded += this.ResetTimer;

		EventDispatcher.onPopupOpen += onPopupOpen;
		EventDispatcher.onPopupClose += onPopupClose;

        PlatformServices.OnPurchaseSuccess += this.PurchaseSuccess;
	}

	private void OnDisable() {
        PlatformServices.OnAdStarted -= this.LockTimer;
        PlatformServices.OnAdEnded -= this.UnlockTimer;
        PlatformServices.OnAdEnded -= this.ResetTimer;

		EventDispatcher.onPopupOpen -= onPopupOpen;
		EventDispatcher.onPopupClose -= onPopupClose;

        PlatformServices.OnPurchaseSuccess -= this.PurchaseSuccess;
	}

	private void Awake() {
		EventDispatcher.onEndRewind += this.EndRewind;
		EventDispatcher.onRestart += this.Enter;
		EventDispatcher.onGameOver += this.Exit;
		EventDispatcher.onRestart += this.Exit;
		this.lastChanceFormat = Services.GetInstance().GetI18NSupport().LocalizeString(LASTCHANCES_FORMAT);
		this.timeString = Services.GetInstance().GetI18NSupport().LocalizeString(this.timeString);
		this.lastChances = Services.GetInstance().GetI18NSupport().LocalizeString(this.lastChances);
		this.lastChance = Services.GetInstance().GetI18NSupport().LocalizeString(this.lastChance);
		// These subscriptions live from Awake, so Enter can reach the object while it is inactive.
		this.gameObject.SetActive(false);
	}

	private void Update() {
		// startCountdown is MinValue after Enter, so the first counting frame starts the clock
		// and, once the main tutorial is done, shows an ad.
		if (this.counting && startCountdown == DateTime.MinValue) {
			startCountdown = DateTime.Now;
			if (Singleton<TutorialManager>.GetInstance().WasItReachedCheckpoint("MainTutoCompleted")) {
                TaldeDex.Services.GetInstance().GetAdNetwork().RequestAd("death").Show();
			}
		}
		
		float elapsedSeconds = (float)(DateTime.Now - this.startCountdown).TotalSeconds;
		// Each shown unit is two seconds: elapsed 0 shows 10, elapsed 3.5 shows ceil(8.25) = 9,
		// and elapsed 20 reaches 0.
		int remainingTime = Mathf.CeilToInt((this.timeToGameOver - elapsedSeconds) * 0.5f);
		// Acts only when the shown value changes and no lock is held. It ticks above 3 and tocks
		// from 3 down.
		if (this.counting && remainingTime != this.lastRemainingTime && this.timerLocked <= 0) {
			if (remainingTime > 3) {
				WwiseEventManager.SendSFXEvent(TIMER_TICK_SFX_EVENT, base.gameObject, false);
			} else {
				WwiseEventManager.SendSFXEvent(TIMER_TOCK_SFX_EVENT, base.gameObject, false);
			}
			if (remainingTime > 0) {
				this.counterLabel.text = remainingTime.ToString();
				this.lastRemainingTime = remainingTime;
			} else {
				EventDispatcher.GameOver();
			}
		}
	}

	private void OnDestroy() {
		EventDispatcher.onEndRewind -= this.EndRewind;
		EventDispatcher.onRestart -= this.Enter;
		EventDispatcher.onGameOver -= this.Exit;
		EventDispatcher.onRestart -= this.Exit;
	}

	/// <summary>
	/// Quitting mid-countdown counts as a game over.
	/// </summary>
	private void OnApplicationQuit() {
		if (counting) {
			EventDispatcher.GameOver();
		}
	}

	public void StartReplay() {
		this.gameObject.SetActive(false);
	}

    private void EndRewind() {
		this.Enter();
		WwiseEventManager.SendMusicEvent(SELECTIONSCREEN_MUSIC_EVENT);
    }

	private void Enter() {
		bool countState = !Singleton<LevelInfo>.GetInstance().InTutorial();

        timeToGameOver = 20f;
		this.lastRemainingTime = 0;
		this.startCountdown = DateTime.MinValue;
		this.counterLabel.gameObject.SetActive(countState);
		this.counting = countState;
		this.gameObject.SetActive(true);

        // Each popup already open adds a lock, matching the unlock its close will send.
        for (int i = 0; i < OpenPopupEventOnEnabled.GetOpenedScreens(); i++) {
            LockTimer();
        }
	}

	private void Exit() {
		this.timeToGameOver = 20f;
		this.lastRemainingTime = 0;
		this.startCountdown = DateTime.MinValue;
		this.counting = false;
		this.gameObject.SetActive(false);
	}

	public void DecreaseSecond() {
		if (this.startCountdown == DateTime.MinValue) {
			return;
		}
		// Two seconds earlier is one shown unit less; nothing happens before the clock has
		// started.
		this.startCountdown = this.startCountdown.AddSeconds(-2);
	}

	public void LockTimer() {
        if (this.timerLocked == 0) {
            // Only the first of nested locks saves the elapsed time, which is zero if the clock
            // had not started.
            this.savedTime = this.startCountdown == DateTime.MinValue ? TimeSpan.Zero : DateTime.Now - this.startCountdown;
        }
        this.timerLocked++;
		TaldeDex.Log.d("SelectionTimer.LockTimer: timer lock is now {0}", this.timerLocked);
	}

	public void UnlockTimer() {
        this.timerLocked--;
        if (this.timerLocked < 0) {
            TaldeDex.Log.w("timerLocked is less that zero!");
            this.timerLocked = 0;
        }
        // Every unlock rebases the start so elapsed equals savedTime; after a reset, reseted stays
        // set until OnEnable, so unlocks restart from full instead.
        if (!this.reseted) {
            this.startCountdown = DateTime.Now - this.savedTime;
        } else {
            this.startCountdown = DateTime.Now;
        }
        TaldeDex.Log.d("SelectionTimer.UnlockTimer: timer lock is now {0}", this.timerLocked);
	}

    private void PurchaseSuccess(string sku) {
        ResetTimer();
    }

	private void onPopupOpen(string screenName, GameObject screen) {
		LockTimer();
	}

	private void onPopupClose(string screenName, GameObject screen) {
		this.UnlockTimer();
	}

	public void ResetTimer() {
		// Zeroing lastRemainingTime makes the next Update redraw the label and play a sound.
		this.lastRemainingTime = 0;
        this.reseted = true;
		this.startCountdown = DateTime.Now;
	}

	public void OnBeginDrag(PointerEventData eventData) {
		// Forwarding lets a swipe over the timer still move the selector.
		this.floydSelector.OnBeginDrag(eventData);
	}

	public void OnDrag(PointerEventData eventData) {
		this.floydSelector.OnDrag(eventData);
	}

	public void OnEndDrag(PointerEventData eventData) {
		this.floydSelector.OnEndDrag(eventData);
	}
}
