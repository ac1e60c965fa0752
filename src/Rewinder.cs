/*
 * Records objects as they fall asleep and, when the player dies, plays time backwards to wake them
 * in reverse order. Each IWakeable reported through onWakeableSleeps is stored with the time it
 * slept: disposables go in a list that is trimmed and destroyed once older than
 * detailedRewindTime, all others go in a stack kept until the next Restart. On death the player
 * either continues at once or is shown a screen. Continuing starts the rewind, which counts a
 * timer down from the death time under a growing time scale and ends maxRewindSpeed/2 seconds
 * before startTime. Slow motion begun by a fall is undone during the rewind for as long as it
 * lasted.
 */
using System.Collections;
using System.Collections.Generic;
using TaldeDex;
using UnityEngine;
using UnityEngine.UI;

public class Rewinder : Singleton<Rewinder>
{

    private const string REWIND_START_SFX_EVENT = "music_rewind_start";
    private const string REWIND_END_SFX_EVENT = "music_rewind_end";
    private const string REWIND_GAMESTATE_SFX = "rewind";
    private const string PLAY_GAMESTATE_SFX = "play";
    private const string WAKE_MISSING_REFERENCE_WARNING = "Cannot wake an IWakeable due to a missing reference. Fail stack:\n{0}";

    ///<summary>GameDesign param.<para/>
    ///Rewinder slow factor.<para/>
    ///</summary>
    [TaldeDex.GameDesignParam("GAME", "", Help = "Rewinder slow factor.")]
    private static float slowPaceSpeed = 0.400000006f;

    ///<summary>GameDesign param.<para/>
    ///Rewinder speed.<para/>
    ///</summary>
    [TaldeDex.GameDesignParam("GAME", "", Help = "Rewinder speed.")]
    private static float maxRewindSpeed = 50;

    ///<summary>GameDesign param.<para/>
    ///Rewinder state change speed.<para/>
    ///</summary>
    [TaldeDex.GameDesignParam("GAME", "", Help = "Rewinder state change speed.")]
    private static float rewindSpeedEasing = 0.699999988f;

    ///<summary>GameDesign param.<para/>
    ///Rewinder detailed part of the rewind.<para/>
    ///</summary>
    [TaldeDex.GameDesignParam("GAME", "", Help = "Rewinder detailed part of the rewind.")]
    private static float detailedRewindTime = 10;

    private AvatarSpawner avatarSpawner;     

    private bool rewinding;
    /// <summary>
    /// Rewind clock in game seconds: set to the death time and reduced by each frame's scaled delta
    /// while rewinding.
    /// </summary>
    private float timer;
    /// <summary>
    /// Time of the last Restart; the rewind aims back to this point.
    /// </summary>
    private float startTime;
    /// <summary>
    /// Time at which the current rewind began, i.e. the moment of death.
    /// </summary>
    private float endTime;

    /// <summary>
    /// Stores (time to be awakened *AND TO BE DESTROYED*, disposable)
    /// </summary>
    private LinkedList<KeyValuePair<float, IWakeable>> disposablesToBeAwakened;
    /// <summary>
    /// Stores (time to be awakened, objectToBeAwakened)
    /// </summary>
    private Stack<KeyValuePair<float,IWakeable>> objectsToBeAwakened;

    private TimeScaleHandler timeHandler;
    private bool slowPacing;
    /// <summary>
    /// Seconds spent in slow pace: it grows while playing and shrinks while rewinding, so the
    /// rewind replays the slow stretch for the same time.
    /// </summary>
    private float slowPaceTime;

    static Rewinder()
    {
        // Loads the remotely tunable static parameters before any instance reads them; Start then
        // bounds them.
        TaldeDex.RemoteGameDesign.ProcessStaticParams(typeof(Rewinder));
    }

	public static bool isRewinding
	{
		get
		{
			Rewinder rewinder = Singleton<Rewinder>.GetInstance();
            // Returns false when no instance exists or it has been destroyed; Equals(null) catches
            // destroyed Unity objects.
            if (rewinder == null || rewinder.Equals( null ))
            {
                return false;
            }
            return rewinder.rewinding;

        }
	}

    public static float GetDetailedRewindTime()
    {
        return detailedRewindTime;
    }

    protected override void Awake()
    {
        base.Awake();

        // Installs the restart handler: it stops sounds, cancels recording in HD, resets pace,
        // releases one time stop and reloads the scene. OnDestroy puts back a plain reload.
        TaldeDex.Services.GetInstance().SetRestartGame(() => {

            WwiseEventManager.StopAllSounds(gameObject);

            if (QualitySelector.IsHD())
            {
                EveryplayManager.RecordCancel();
            }
            Singleton<TimeScaleHandler>.GetInstance().NormalPace();
            Singleton<TimeScaleHandler>.GetInstance().StartTime();

            TaldeDex.Services.ReloadActiveScene();
        });
    }

    // Use this for initialization
    void Start()
    {
        avatarSpawner = Singleton<AvatarSpawner>.GetInstance();
        timeHandler = GetComponent<TimeScaleHandler>();
        EventDispatcher.onWakeableSleeps += AddRewindableObject;
        EventDispatcher.onPlayerDie += Rewind;
        EventDispatcher.onPlayerStartsFalling += SlowPace;
        timeHandler.OnNormalPaced += OnNormalPace;

        // Check parameters:
        maxRewindSpeed = Mathf.Clamp(maxRewindSpeed, 1, float.PositiveInfinity);
        // Easing must be positive for the power curve; zero or less falls back to 1, which gives a
        // linear speed-up.
        rewindSpeedEasing = rewindSpeedEasing <= 0 ? 1 : rewindSpeedEasing;

        Restart();
    }

    private void Restart()
    {
        rewinding = false;
        // The rewind can reach back only to this moment, so a Replay restarts the window.
        startTime = Time.time;

        disposablesToBeAwakened = new LinkedList<KeyValuePair<float, IWakeable>>();
        objectsToBeAwakened = new Stack<KeyValuePair<float, IWakeable>>();

        slowPacing = false;
        slowPaceTime = 0;
    }
    
    void Update()
    {
        if (slowPacing)
        {
            // Counts down while rewinding; once it reaches 0, NormalPace raises OnNormalPaced,
            // which clears slowPacing.
            slowPaceTime += Time.deltaTime * (rewinding ? -1 : 1);
            
            if (slowPaceTime <= 0)
            {
                timeHandler.NormalPace();
            }
        }

        if (rewinding)
        {
            timer -= Time.deltaTime;
            
            // Scale is 1 + (maxRewindSpeed - 1) * (1 - (timer - startTime) / (endTime -
            // startTime)) ^ rewindSpeedEasing, clamped to 0..100. With 50 and 0.7, it is 1 at the
            // death time, about 31.2 halfway back and 50 at startTime; past startTime it keeps
            // rising until the clamp.
            if (!slowPacing)
            {
                // Rewind is not eased by slow paces
                timeHandler.SetTimeScale(Mathf.Clamp(1 + (maxRewindSpeed - 1) * Mathf.Pow(1 - (timer - startTime) / (endTime - startTime), rewindSpeedEasing), 0, 100));
            }

            // Wake up non-disposable objects
            while (objectsToBeAwakened.Count > 0 && objectsToBeAwakened.Peek().Key >= timer)
            {
                // Entries were pushed in time order, so popping while their time is at least the
                // timer wakes the latest sleepers first.
                var objAwakened = objectsToBeAwakened.Pop().Value;

                try
                {
                    objAwakened.WakeUp();
                    
                }
                catch (MissingReferenceException e)
                {
                    // A wakeable whose object was destroyed is logged and skipped, so one dead
                    // reference does not stop the others from waking.
                    Log.w(WAKE_MISSING_REFERENCE_WARNING, e.StackTrace);
                }
            }

            // Wake up disposable objects
            // (will be immediately destroyed when played entirely)
            while (disposablesToBeAwakened.Count > 0 && disposablesToBeAwakened.Last.Value.Key >= timer)
            {
                // Disposables are taken from the newest end during the rewind, which mirrors the
                // stack order above.
                var disposableObj = disposablesToBeAwakened.Last.Value.Value;
                disposablesToBeAwakened.RemoveLast();

                try
                {
                    disposableObj.WakeUp();

                }
                catch (MissingReferenceException e)
                {
                    Log.w(WAKE_MISSING_REFERENCE_WARNING, e.StackTrace);
                }
            }

            // Stop rewind
            if (timer < startTime - maxRewindSpeed / 2f)
            {
                // Ends maxRewindSpeed/2 game seconds before startTime, e.g. 25 seconds before it
                // with the default of 50.
                EndRewind();
            }
        }

        // Forget rewindables, except when rewinding
        else
        {
            // Outside a rewind, disposables that slept more than detailedRewindTime seconds ago
            // are taken from the oldest end and returned to the pool, so only recent ones can be
            // rewound.
            while (disposablesToBeAwakened.Count > 0 && disposablesToBeAwakened.First.Value.Key <= Time.time - detailedRewindTime)
            {
                var disposableObj = disposablesToBeAwakened.First.Value.Value;
                disposablesToBeAwakened.RemoveFirst();

                Pool.WeakDestroy((disposableObj as MonoBehaviour).gameObject);
            }
        }  
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();

        EventDispatcher.onWakeableSleeps -= AddRewindableObject;
        EventDispatcher.onPlayerDie -= Rewind;
        EventDispatcher.onPlayerStartsFalling -= SlowPace;

        Services.GetInstance().SetRestartGame(() => {
            Services.ReloadActiveScene();
        });
    }

    public void AddRewindableObject(IWakeable rewindableObject)
    {
        if (rewindableObject.IsDisposable())
        {
            // Time.time increases, so appending keeps the list sorted from oldest to newest, which
            // both trimming and rewinding rely on.
            disposablesToBeAwakened.AddLast(new KeyValuePair<float, IWakeable>(Time.time, rewindableObject));
        }
        else
        {
            // Non-disposables are never trimmed; they stay until they are woken or until Restart
            // replaces the stack.
            objectsToBeAwakened.Push(new KeyValuePair<float, IWakeable>(Time.time, rewindableObject));
        }
    }

    private void Rewind()
    {
        // With a spawn available the rewind starts at once; otherwise the screen calls
        // OnContinueGame or OnFinishGame depending on the player's choice.
        if (avatarSpawner.AbleToSpawn())
        {
            OnContinueGame();
        }
        else
        {
            Singleton<UIWidgetMaker>.GetInstance().MakeUnlockFloydSlotsScreen(OnContinueGame, OnFinishGame);
        }
    }

    private void OnContinueGame()
    {
        rewinding = true;
        // Timer and endTime both start at the death time, so the speed formula begins at a scale
        // of 1.
        endTime = timer = Time.time;
        WwiseEventManager.SendSFXEvent(REWIND_START_SFX_EVENT, gameObject, false);
        EventDispatcher.StartRewind();
    }

    private void OnFinishGame()
    {
        AkSoundEngine.PostEvent("music_countdown", gameObject);
        EventDispatcher.GameOver();
    }

    private void EndRewind()
    {
        timeHandler.NormalPace();
        rewinding = false;
        WwiseEventManager.SendSFXEvent(REWIND_END_SFX_EVENT, gameObject, false);
        EventDispatcher.EndRewind();
    }

    public void SlowPace()
    {
        timeHandler.SlowPace(slowPaceSpeed);
        slowPacing = true;
    }

    public void OnNormalPace()
    {
        slowPacing = false;
        slowPaceTime = 0;
    }

    public void Replay()
    {
        // The Go sign is optional in a scene, so it is played only when an instance exists.
        if (Singleton<GoSign>.GetInstance() != null)
            Singleton<GoSign>.GetInstance().PlayGo();
        Restart();
        EventDispatcher.StartReplay();
    }
}
