/*
 * Drives one character-selection bubble by reading its game timer from the store and turning that
 * timer's status into animator flags, a padlock, a countdown label and round counts passed to a
 * child RunsGenerator. Handlers subscribed in Start and removed in OnDestroy do several jobs: they
 * reset timers on game over or when a slot unlocks, consume a round when the selected bubble's
 * player dies, and re-enable the bubble after a rewind, restart or game over. Selected pauses the
 * timer, plays the splash and runs a callback once the clip ends. A small memento, saved per id
 * with a version, records whether the unlock animation was shown, and the bubble stays Unavailable
 * until it was.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using System;
using TaldeDex;

public class FloydSelection : MonoBehaviour
{
    /*
     * Constants
     */
    const string TIMER_ID_ROOT = "awake_";
    public const string SAVE_KEY = "UNLOCKSTATUS";
    const string FEATURE_ID_ROOT = "avatar_";
    const string SELECTION_BUBBLE_SFX_EVENT = "ui_character_selection_bubble_pop";
    const string SELECTION_BUBBLE_LOCK_SFX_EVENT = "ui_character_selection_bubble_lock";
    /// <summary>
    /// Each value is zero-padded to two digits, so 1 hour 5 minutes 9 seconds is shown as 01:05:09.
    /// </summary>
    const string RENT_TIMER_FORMAT = @"{0:d2}:{1:d2}:{2:d2}";
    const string DISABLE_TIMERS_FEATURE = "disable_timers";
    const string TUTO_CHECKPOINT = "MainTutoCompleted";

    /// <summary>
    /// Because this defaults to true, CheckForFeature resets timers whether or not the
    /// disable_timers feature is active.
    /// </summary>
    [GameDesignParam("GAME", "", Help = "If this is active, everytime the player reaches gameover all floyds will wake up.")]
    static bool wakeupFloydsOnGameover = true;

    /// <summary>
    /// Hashes are computed once and shared by all bubbles, so animator lookups avoid string hashing
    /// each frame.
    /// </summary>
    static int resetHash = Animator.StringToHash("Reset");
    static int splashHash = Animator.StringToHash("Splash");
    static int idleSpeedHash = Animator.StringToHash("IdleSpeed");
    static int sleepingHash = Animator.StringToHash("Sleeping");
    static int lockedHash = Animator.StringToHash("Locked");
    static int awakeHash = Animator.StringToHash("Awake");
    static int unavailableHash = Animator.StringToHash("Unavailable");
    static int firstStateHash = Animator.StringToHash("FirstState");
    int floydAsleepHash = Animator.StringToHash("FloydAsleep");
    int floydWakeUppHash = Animator.StringToHash("OnWakeUpFloyd");

    public delegate void Callback();
    /// <summary>
    /// RefreshRuns picks these in priority order: Unavailable, then Locked, then Awake, then Sleep.
    /// </summary>
    public enum FloydState
    {
        Awake,
        Sleep,
        Locked,
        Unavailable
    };

    /*
     * Properties
     */
    // UI
    [SerializeField]
    GameObject rentTimer;
    [SerializeField]
    GameObject padlock;
    [SerializeField]
    GameObject timeLabelObject;
    [SerializeField]
    Text timerLabel;
    [SerializeField]
    GameObject floydArt;
    [SerializeField]
    GameObject upgradeBtn;
    [SerializeField]
    GameObject avatarRank;

    // Hiden and NonSerialized properties
    [HideInInspector]
    public AvatarSpawner.FloydKind floyd;
    [HideInInspector]
    public Sticker sticker;
    [HideInInspector]
    public Sprite availableSprite;
    [HideInInspector]
    public Sprite sleepSprite;
    [HideInInspector]
    public Sprite lockedSprite;
    [HideInInspector]
    public FloydState state = FloydState.Unavailable;
    [HideInInspector]
    public string id;
    [HideInInspector]
    public string floydDescription;
    private bool lockSoundFlag = true;
    private FloydSelectionZSpawner zSpawner;
    private Animator animator;
    private RunsGenerator runsGenerator;
    private FloydSelector selector;
    private NewDiscoveryFloydTag newTag;
    private TutorialManager tutoManager;
    private LevelInfo levelInfo;
    [HideInInspector]
    public bool refreshRunsEnable = true;
    TaldeDex.IGameTimer _timer;
    /// <summary>
    /// Fetched lazily from the store by TIMER_ID_ROOT plus id and then cached, so id must be set
    /// before the first access and later changes to id are ignored.
    /// </summary>
    public IGameTimer timer
    {
        get
        {
            if (_timer == null)
                _timer = store.GetTimer(TIMER_ID_ROOT + this.id);
            return _timer;
        }
    }

    TaldeDex.IStore _store;
    private int lockSoundSign;
    /// <summary>
    /// Holds rounds granted through AddRun during a run, and PlayerDies turns them into store free
    /// rounds.
    /// </summary>
    private ProtectedInt freeRuns;
    /// <summary>
    /// Forces the Locked state even when the timer is not locked, but only once the timer is active
    /// and the unlock animation was shown.
    /// </summary>
    [SerializeField]
    private bool forcedLock = false;

    public IStore store
    {
        get
        {
            if (_store == null)
                _store = Services.GetInstance().GetStore();

            return _store;
        }
    }
    /// <summary>
    /// A stored memento with any other version is discarded and replaced by a fresh one.
    /// </summary>
    private const int SAVE_VERSION = 2;

    #region Memento

    [Serializable]
    public class Memento
    {
        public bool unlockAnimationShown = false;
    }

    Memento _memento;
    private FloydSelection.Memento memento
    {
        get
        {
            if (_memento == null)
            {
                LoadMementoFromStorage();
            }

            return _memento;
        }
    }

    /// <summary>
    /// Each id gets its own entry, so bubbles never share unlock status.
    /// </summary>
    public string saveKey
    {
        get
        {
            // One entry per id.
            return SAVE_KEY + "_" + id;
        }
    }

    /// <summary>
    /// The memento is loaded only when the key exists with a matching version. Otherwise a new
    /// memento with unlockAnimationShown false is registered under saveKey.
    /// </summary>
    private void LoadMementoFromStorage()
    {
        IPersistentStorage ps = Services.GetInstance().GetPersistentStorage();

        if (ps.HasKey(saveKey) && ps.GetKeyVersion(saveKey) == SAVE_VERSION)
            _memento = ps.Load<FloydSelection.Memento>(saveKey);
        else
        {
            _memento = new FloydSelection.Memento();
            ps.Register(saveKey, _memento, SAVE_VERSION);
        }
    }
    #endregion

    void Awake()
    {
        freeRuns = 0;
        animator = transform.GetComponentInChildren<Animator>();
        // Each bubble idles at a random speed between 0.9 and 1.1, so the bubbles do not move in
        // lockstep.
        animator.SetFloat(idleSpeedHash, UnityEngine.Random.Range(0.9f, 1.1f));
        runsGenerator = this.GetComponentInChildren<RunsGenerator>();
        zSpawner = GetComponent<FloydSelectionZSpawner>();
        // Unless the state was set in the inspector, it is still Unavailable here, so the Z
        // spawner starts disabled.
        SetActivateZSpawner(state == FloydState.Sleep);
        selector = Singleton<FloydSelector>.GetInstance();
        newTag = this.GetComponentInChildren<NewDiscoveryFloydTag>(true);
    }

    void Start()
    {
        EventDispatcher.onAvatarSelected += OnAvatarSelected;
        EventDispatcher.onEndRewind += EndRewind;
        EventDispatcher.onRestart += EndRewind;
        EventDispatcher.onGameOver += EndRewind;
        EventDispatcher.onGameOver += CheckForFeature;
        EventDispatcher.onPlayerDie += PlayerDies;
        EventDispatcher.onUnlockFloydSlot += UnlockFloydSlots;
        store.SetForwardUnlocks(true);

        // This runs before tutoManager is assigned below, so a Sleep result here sends no tutorial
        // trigger.
        RefreshRuns();

        // Running after RefreshRuns means the tag sees the state derived from the timer rather
        // than the initial default.
        newTag.Init(this, state == FloydState.Unavailable);
        isNew = newTag.IsNew();

        tutoManager = Singleton<TutorialManager>.GetInstance();
        levelInfo = Singleton<LevelInfo>.GetInstance();

        // SetDisableCheckForFeature must be called before Start for this check to be skipped.
        if (!disableCheckForFeature)
        {
            CheckForFeature();
        }

        // The upgrade screen's copy of a bubble hides its rank before this runs.
        avatarRank.GetComponentInChildren<Text>(true).text = Singleton<AvatarStats>.GetInstance().GetCurrentRank(floyd).ToString();
    }

    /// <summary>
    /// Holds the last seconds value drawn, so the label text is rebuilt only when the seconds
    /// change.
    /// </summary>
    int lastSeconds;
    void Update()
    {
        //If this floyd timer is running and you don't have rounds, show the timer
        if (timer.IsWaitting() && !timer.HaveRounds() && !timer.IsLocked())
        {
            TimeSpan remainingTime = timer.RemainingTime();

            bool active = !levelInfo.InTutorial();
            if (timeLabelObject.activeSelf != active)
                timeLabelObject.SetActive(active);

            active = timer.IsRented();
            if (rentTimer.activeSelf != active)
                rentTimer.SetActive(active);

            if (remainingTime.Seconds != lastSeconds)
            {
                timerLabel.text = string.Format(RENT_TIMER_FORMAT, remainingTime.Hours, remainingTime.Minutes, remainingTime.Seconds);
                lastSeconds = remainingTime.Seconds;
            }
        }
        else
        {
            // Outside the countdown case, the rent timer shows only on the currently selected
            // bubble when it is rented.
            bool active = (selector.currentSelected == this && timer.IsRented());

            if (rentTimer.activeSelf != active)
                rentTimer.SetActive(active);

            if (timeLabelObject.activeSelf)
                timeLabelObject.SetActive(false);
        }

        UpdatePadlock();

        this.RefreshRuns();
    }

    private void UpdatePadlock()
    {
        // The padlock is shown for locked timers and for rented ones.
        bool active = timer.IsLocked() || timer.IsRented();
        if (padlock.activeSelf != active)
        {
            padlock.SetActive(active);
        }
    }

    void OnDestroy()
    {
        EventDispatcher.onAvatarSelected -= OnAvatarSelected;
        EventDispatcher.onEndRewind -= EndRewind;
        EventDispatcher.onRestart -= EndRewind;
        EventDispatcher.onGameOver -= EndRewind;
        EventDispatcher.onGameOver -= CheckForFeature;
        EventDispatcher.onPlayerDie -= PlayerDies;
        EventDispatcher.onUnlockFloydSlot -= UnlockFloydSlots;
    }

    /// <summary>
    /// The state is rechosen on every call, so while asleep the tutorial trigger is set on every
    /// frame. Example: an active, shown, unlocked timer with no rounds left goes to Sleep.
    /// </summary>
    void RefreshRuns()
    {
        int remaining = timer.RemainingRounds();
        int max = timer.MaxRounds(false);
        int bonus = timer.GetFreeRounds();

        if (!timer.IsActive() || !memento.unlockAnimationShown)
        {
            this.SwitchState(FloydState.Unavailable);
        }
        else if (timer.IsLocked() || forcedLock)
        {
            this.SwitchState(FloydState.Locked);
        }
        else if (timer.HaveRounds())
        {
            this.SwitchState(FloydState.Awake);
        }
        else
        {
            this.SwitchState(FloydState.Sleep);
            if (tutoManager != null)
                tutoManager.SetTrigger(floydAsleepHash);
        }


        if (refreshRunsEnable)
        {
            // When refreshRunsEnable is false, the state still updates but the run icons keep
            // their last values.
            this.runsGenerator.RefreshRuns(max, remaining, bonus);
        }
    }

    /// <summary>
    /// Example: a 1.0 s BubbleSplash clip with the 0.1 offset at speed 1 waits 0.9 s. If no clip
    /// has that name, the wait is negative and the callback runs at once. Disabling the component
    /// stops Update until EndRewind enables it again.
    /// </summary>
    public void Selected(Callback animReadyCallback, Vector3 avSpawnPos)
    {
        this.animReadyCallback = animReadyCallback;
        WwiseEventManager.SendSFXEvent(SELECTION_BUBBLE_SFX_EVENT, gameObject);
        GetComponentInChildren<FloydSelectedAnimatedTween>().SetParametters(avSpawnPos, finalLocalScaleFloyd);
        runsGenerator.GetComponent<CanvasGroup>().alpha = 0.0f;
        // This pause is undone by the Resume in PlayerDies.
        timer.Pause();
        rentTimer.SetActive(false);
        newTag.Select();
        isNew = false;
        if (animator != null)
        {
            animator.ResetTrigger(resetHash);
            animator.SetTrigger(splashHash);
        }
        this.enabled = false;

        float animLengths = 0;

        foreach (AnimationClip iClipFloyd in animator.runtimeAnimatorController.animationClips)
        {
            if (iClipFloyd.name == "BubbleSplash")
            {
                animLengths = iClipFloyd.length;
            }
        }

        float waitingTime = (animLengths - splashAnimationTimeOffset) / animator.speed;
        StartCoroutine(StartGame(waitingTime));
    }

    /// <summary>
    /// Unscaled delta time is used, so the wait still advances when timeScale is zero. The local
    /// timer hides the timer property.
    /// </summary>
    public IEnumerator StartGame(float waitingTime)
    {
        float timer = 0.0f;
        while (timer < waitingTime)
        {
            timer += Time.unscaledDeltaTime;
            yield return null;
        }
        if (animReadyCallback != null)
        {
            animReadyCallback();
            // The tween is cleared only when a callback was given.
            animatedTween.Clear();
        }
    }

    /// <summary>
    /// Undoes the Splash trigger from Selected and returns the animator through Reset.
    /// </summary>
    public void ResetAnim()
    {
        if (animator != null)
        {
            animator.ResetTrigger(splashHash);
            animator.SetTrigger(resetHash);
        }
    }

    /// <summary>
    /// Exactly one of the four flags is set true, so the animator always sees a single state.
    /// </summary>
    void SwitchState(FloydState nextState)
    {
        if (nextState == state)
        {
            return;
        }

        // The tutorial wake-up trigger fires only on a Sleep to Awake change.
        if (state == FloydState.Sleep && nextState == FloydState.Awake && Singleton<TutorialManager>.GetInstance() != null)
        {
            Singleton<TutorialManager>.GetInstance().SetTrigger(floydWakeUppHash);
        }

        animator.SetBool(sleepingHash, nextState == FloydState.Sleep);
        animator.SetBool(lockedHash, nextState == FloydState.Locked);
        animator.SetBool(unavailableHash, nextState == FloydState.Unavailable);
        animator.SetBool(awakeHash, nextState == FloydState.Awake);

        state = nextState;
        SetActivateZSpawner(state == FloydState.Sleep);
    }

    /// <summary>
    /// Only the selected bubble reacts. No round is consumed during the tutorial, and each pending
    /// free run becomes one store free round, so 2 pending runs make 2 AddFreeRound calls.
    /// </summary>
    public void PlayerDies()
    {
        if (selector.currentSelected != this)
            return;

        timer.Resume();
        if (!levelInfo.InTutorial())
        {
            timer.ConsumeRound();
        }

        while ((int)freeRuns > 0)
        {
            store.AddFreeRound(timer);
            --freeRuns;
        }
    }

    /// <summary>
    /// Also bound to restart and game over, so the run icons reappear and Update resumes after any
    /// of them.
    /// </summary>
    void EndRewind()
    {
        runsGenerator.GetComponent<CanvasGroup>().alpha = 1.0f;
        this.enabled = true;
    }

    #region Feature
    private bool disableCheckForFeature = false;

    public void SetDisableCheckForFeature()
    {
        this.disableCheckForFeature = true;
    }

    /// <summary>
    /// Example: 1 of 3 rounds left resets the timer, while 3 of 3 does nothing. It is called on
    /// game over and once in Start.
    /// </summary>
    public void CheckForFeature()
    {
        var available = store.IsFeatureActive(DISABLE_TIMERS_FEATURE) || wakeupFloydsOnGameover;
        if (!available)
        {
            return;
        }

        if (this.timer.RemainingRounds() < this.timer.MaxRounds(false))
        {
            store.ResetGameTimer(this.timer);
        }
    }
    #endregion

    void OnAvatarSelected()
    {
        animator.ResetTrigger(firstStateHash);
    }

    #region boolFunc Methods
    public bool IsAvailable()
    {
        return state == FloydState.Awake;
    }

    /// <summary>
    /// Returns -1 for negative x and 0 for zero or positive x, so only two groups exist.
    /// </summary>
    private int sign(float x)
    {
        return x < 0 ? -1 : 0;
    }

    public bool DidFloydWakeUp()
    {
        return selector.didFloydWakeUp;
    }
    #endregion

    /// <summary>
    /// Trace: after a call at -2 that stayed on the same side, lockSoundFlag is false, so a
    /// following call at 3 changes the sign and plays the sound. The first call after a change only
    /// sets the flag, so repeated zeros stay silent.
    /// </summary>
    public void CheckLocked(float x)
    {
        if (sign(x) != lockSoundSign || x == 0)
        {
            if(lockSoundFlag == false)
                WwiseEventManager.SendSFXEvent(SELECTION_BUBBLE_LOCK_SFX_EVENT, gameObject);
            
            lockSoundFlag = true;
            lockSoundSign = sign(x);
        }
        else
        {
            lockSoundFlag = false;
        }
    }

    /// <summary>
    /// The run stays pending until PlayerDies hands it to the store.
    /// </summary>
    public void AddRun()
    {
        freeRuns++;
    }

    public void SetActivateZSpawner(bool set = true)
    {
        zSpawner.enabled = set;
    }

    #region Unlock Animation
    private bool isNew = false;
    [SerializeField]
    private float splashAnimationTimeOffset = 0.1f;
    Callback animReadyCallback;
    [SerializeField]
    private float finalLocalScaleFloyd = 1.0f;
    [SerializeField]
    FloydSelectedAnimatedTween animatedTween;

    /// <summary>
    /// True while the timer is active but the unlock is not yet acknowledged. During that time
    /// RefreshRuns keeps the bubble Unavailable.
    /// </summary>
    public bool UnlockAnimationToShow()
    {
        return !memento.unlockAnimationShown && timer.IsActive();
    }

    /// <summary>
    /// Setting the memento flag lets the next RefreshRuns move the bubble out of Unavailable.
    /// </summary>
    public void UnlockAnimationReady()
    {
        memento.unlockAnimationShown = true;
        EventDispatcher.NewFloydAvailable();
        newTag.StickedPasted();
    }

    public Sticker GetSticker()
    {
        return sticker;
    }

    public GameObject GetFloydArt()
    {
        return floydArt;
    }

    private void UnlockFloydSlots(int amount)
    {
        // A WakeUpFloyd event is sent for a bubble that is asleep or active with zero rounds,
        // before its timer is reset.
        if (state == FloydState.Sleep || (timer.IsActive() && timer.RemainingRounds() == 0))
        {
            EventDispatcher.WakeUpFloyd(floyd, "slotUnlock");
        }

        if (timer.RemainingRounds() < timer.MaxRounds(false))
        {
            store.ResetGameTimer(timer);
        }

        // Refreshing here updates the state at once, even while Update is disabled after Selected.
        RefreshRuns();
    }
    #endregion

    #region Upgrade
    public void ActivateUpgradeButton(bool active)
    {
        upgradeBtn.SetActive(active);
    }

    /// <summary>
    /// The rank stays hidden on new bubbles until Selected clears isNew.
    /// </summary>
    public void ActivateAvatarRankUI(bool active)
    {
        if (!isNew)
        {
            avatarRank.SetActive(active);
        }
    }
    #endregion
}
