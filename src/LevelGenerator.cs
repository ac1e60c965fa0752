/*
 * Builds each level as a queue of area prefabs and spawns them one after another along a single
 * running length, keeping boss and tutorial progress in a Memento held by persistent storage.
 * GenerateLevel picks a boss index when none is fixed and calls StartLevelGeneration. That reloads
 * the memento, decides from stepsGiven whether this is a boss level, and starts
 * GenerateLevelCoroutine. The coroutine cleans the old level, then fills the queue from the fixed
 * tutorial areas or from random selection (CalculateLevelStats, DesignLevel and the Filter
 * passes), spawns it, raises onStopGeneration and saves. EndLevel, GameOver and BossDied react to
 * game events between levels and update the memento the next generation reads.
 */
using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

using TaldeDex;
using Logger = TaldeDex.Log;

/// <summary>
/// Level generator.
/// </summary>
public class LevelGenerator : MonoBehaviour
{
    /// <summary>
    /// Stop generation delegante
    /// </summary>
	/// <param name="level">level number</param>
	/// <param name="isBoos">is boss level?</param>
    /// <param name="isTutorial">is tutorial level?</param>
    /// <param name="levelTime">max level time</param>
    /// <param name="winOnLose">is a win on lose level?</param>
    /// <param name="zoneNumber">zone number</param>
    /// <param name="bossNumber">boss number</param>
    /// <param name="bossNumberInRun">boss number in this run</param>
    /// <param name="moveTutorial">is this the first tutorial level</param>
    /// <param name="fixedLevelNumber">The fixed level number [1..4]</param>
	public delegate void StopGenerationDelegante(int level, bool isBoos, bool isTutorial, int levelTime, bool winOnLose, int zoneNumber, int bossNumber, int bossNumberInRun, bool moveTutorial, int fixedLevelNumber);

    /// <summary>
    /// Sucesive pair. Describes the possible sucesive pair of a rule scenedo
    /// </summary>
    [Serializable]
    public class SucesivePair {
        /// <summary>
        /// The first of the succesive pair.
        /// </summary>
        public GameObject first;

        /// <summary>
        /// The second of the succesive pair.
        /// </summary>
        public GameObject second;

        /// <summary>
        /// determine if the pair has this object.
        /// </summary>
        /// <param name="obj">Object.</param>
        public bool match(GameObject obj) {
            // Uses UnityEngine.Object equality, so a destroyed object compares equal to null here.
            return first == obj || second == obj;
        }

        /// <summary>
        /// Return the other of the object. Not valid unless the pair has the argument. See match.
        /// </summary>
        /// <param name="obj">Object.</param>
        public GameObject pair(GameObject obj) {
            // Returns second only when obj is first; for any other argument, including one that
            // matches neither, it returns first.
            return first == obj ? second : first;
        }
    }

    /// <summary>
    /// Represents a fixed (tutorial) level with predefined areas
    /// </summary>
    [Serializable]
    public class FixedLevel {
        /// <summary>
        /// Copied into the LevelStats by GenerateFixedLevel. When set, the level gets boss
        /// difficulty setup but its areas still come from the areas array.
        /// </summary>
        public bool isBossLevel;
        /// <summary>
        /// Only the bossName of the last entry in fixedLevels is read, for any fixed boss level.
        /// </summary>
        public string bossName;
        /// <summary>
        /// Overwritten in Awake for the first four entries with tutorialTime1..4.
        /// </summary>
        public int levelTime;
        public bool winOnLose;
        /// <summary>
        /// Assigned to questionMarkSpawner.ForceDisable while this fixed level is built; regular
        /// levels set it back to false.
        /// </summary>
        public bool noQuestionMark;
        /// <summary>
        /// Enqueued in array order with no random selection and no filter passes.
        /// </summary>
        public GameObject[] areas;
    }

    /// <summary>
    /// Memento with current state, presistent througth level
    /// </summary>
    [Serializable]
    public class Memento {
        /// <summary> number of completed tutorial levels </summary>
        public int completedFixedLevels;
        /// <summary> Steps taken towards next boss </summary>
        public ProtectedInt stepsGiven;
        /// <summary> Steps taken towards next boss in tutorial </summary>
        public int stepsGivenTutorial;
        /// <summary> Boss overall number </summary>
        public int overallBossNumber = 1;
        /// <summary> Current boss index </summary>
        public int currentBossIndex;
        /// <summary> Number of boss per index type </summary>
        public int[] bossesNumber;
        /// <summary> True if boss was forced and didn't show the intrapage </summary>
        public bool fixBoss;
    }

    /// <summary>
    /// Group of area modules
    /// </summary>
    [Serializable]
    public struct ModuleGroup {
        /// <summary>
        /// Arrays of ModuleGroup are indexed by LevelInfo level type, so each needs one entry per
        /// level type that can occur. hardEnemiesAreas is the exception: it uses index 1 for type 5
        /// and index 0 otherwise.
        /// </summary>
        public GameObject[] areas;
    }

    /// <summary>
    /// Auxiliar wrapper for layer queue
    /// In the future can be done ref, so this si no longer used
    /// </summary>
    class BoxedLevelQueue {
        /// <summary>
        /// Iterator methods cannot take ref parameters, so GenerateRegularLevel writes its replaced
        /// queue into this holder for GenerateLevelCoroutine to read back.
        /// </summary>
        public AreasQueue levelQueue;
        public BoxedLevelQueue(AreasQueue q) { levelQueue = q; }
    }

    /// <summary>
    /// Starts as an empty lambda so it can be invoked without a null check when nothing has
    /// subscribed.
    /// </summary>
    public LevelGenerator.StopGenerationDelegante onStopGeneration = (a, b, c, d, e, f, g, h, i, k) => {};

	/// <summary> Invoked after the barrier between levels and at the start of the new level generation </summary>
	public System.Action onStartGeneration = () => {};

	/// <summary> Invoked when a the base level object is created </summary>
	public System.Action<GameObject> onNewLevelObject = (a) => {};

	/// <summary> Saveable memento </summary>
	private Memento memento = new Memento();
	/// <summary>
	/// spawner and info are components on this same GameObject and are fetched in Awake; all
	/// generation depends on them.
	/// </summary>
	private AreaSpawner spawner;
	private LevelInfo info;
	private QuestionMarkSpawner questionMarkSpawner;
	/// <summary>
	/// World position where the next area is spawned. GenerateAreas advances it by what SpawnNext
	/// returns, and each level adds interlevelGap. It is reset only by ResetGenerator and
	/// GenerateWithSeed, so consecutive levels are laid end to end.
	/// </summary>
	private float currentLength;
	/// <summary>
	/// Set when StartLevelGeneration gets a world number. The coroutine then moves the camera to
	/// the new initial floor, removes the waiting screen and clears the flag.
	/// </summary>
	private bool specificWorldStart;
	/// <summary>
	/// Incremented once per non-boss level. It is set to worldNumber * 3 on a specific world start
	/// and reset to 0 in ResetGenerator.
	/// </summary>
	private int zoneNumber;
	/// <summary>
	/// Counts boss levels generated since the last ResetGenerator.
	/// </summary>
	private int bossNumberInRun;
	private TaldeDex.IStore store;
	/// <summary>
	/// Indexed by level type; one random area from the matching group opens every regular level.
	/// </summary>
	[SerializeField]
	private ModuleGroup[] initialAreas;
	[SerializeField]
	private GameObject lastArea;
	/// <summary>
	/// preBridgeArea and postBridgeArea surround the boss area at the end of a boss level.
	/// FilterBonusEndingArea also treats preBridgeArea as the end marker.
	/// </summary>
	[SerializeField]
	private GameObject preBridgeArea;
	[SerializeField]
	private GameObject postBridgeArea;
	[SerializeField]
	private GameObject elevatorArea;
	[SerializeField]
	private GameObject stickerArea;
	/// <summary>
	/// Besides enemy selection by length, one random easy area is always the second area of a
	/// regular level.
	/// </summary>
	[SerializeField]
	private GameObject[] easyEnemiesAreas;
	[SerializeField]
	private GameObject[] mediumEnemiesAreas;
	[SerializeField]
	private ModuleGroup[] hardEnemiesAreas;
	[SerializeField]
	private ModuleGroup[] easyObstaclesAreas;
	[SerializeField]
	private ModuleGroup[] mediumObstaclesAreas;
	[SerializeField]
	private ModuleGroup[] hardObstaclesAreas;
	/// <summary>
	/// The medium set is used when target difficulty is below 0.5, the hard set otherwise.
	/// </summary>
	[SerializeField]
	private GameObject[] mediumMiniBossAreas;
	[SerializeField]
	private GameObject[] hardMiniBossAreas;
	[SerializeField]
	private GameObject[] bossAreas;
	/// <summary>
	/// If this array or miniBossLiquidAreas is empty, BuildLiquidAreas returns no liquids at all.
	/// </summary>
	[SerializeField]
	private GameObject[] isolatedLiquidAreas;
	[SerializeField]
	private GameObject[] miniBossLiquidAreas;
	[SerializeField]
	private GameObject[] puzzleAreas;
	[SerializeField]
	private ModuleGroup[] bonusAreas;
	[SerializeField]
	private GameObject[] newDiscoveryAreas;
	[SerializeField]
	private GameObject spaceTimeySpawnerPrefab;
	[SerializeField]
	private float spaceTimeyAreaProbability;
	/// <summary>
	/// Added to currentLength after each level, leaving space between the last spawned area and the
	/// next level.
	/// </summary>
	[SerializeField]
	private float interlevelGap;
	[SerializeField]
	private bool incrementOnlyAfterBoss;
    /// <summary>
    /// Consulted by FilterSucesivePairs to replace an area that would follow an identical one.
    /// </summary>
    [SerializeField]
    private SucesivePair[] sucesivePairs;
    [SerializeField]
    private FixedLevel[] fixedLevels;
    /// <summary>
    /// Tuning values below are in tiles, and the properties further down multiply them by 4 into
    /// the units of AreasQueue.totalLength. length has no initializer, so it is 0 until set.
    /// </summary>
    [GameDesignParam("LEVEL", "", Help = "Effective level length.")]
    static int length;
    [GameDesignParam("LEVEL", "", Help = "Increment of level generation per time.")]
	static int increment = 5;
	/// <summary>
	/// Number of random draws GetRandomArea makes before falling back to a linear scan.
	/// </summary>
	const int MAX_RANDOM_AREAS_TRIES = 20;
	/// <summary>
	/// A stored memento with a different version is not loaded; a fresh one is registered under
	/// SAVE_KEY instead.
	/// </summary>
	const int SAVE_VERSION = 3;
    const string BOSS_TIMER_ID_ROOT = "boss_stack";

    /// <summary>
    /// When this store feature is active, ConsumeBossRund does not consume a boss timer round.
    /// </summary>
    const string FEATURE_TIMERS = "disable_timers";
    public const string SAVE_KEY = "LEVELGENERATOR";

    [GameDesignParam("LEVEL", "", Help = "Reduction of level size if is a boss level.")]
	static int bossLevelReduction = 50;
    [GameDesignParam("LEVEL", "", Help = "When can mini bosses appear.")]
	static int miniBossFirstLevel = 2;
    [GameDesignParam("LEVEL", "", Help = "When can puzzle modules appear.")]
	static int puzzlesFirstLevel = 2;
    [GameDesignParam("LEVEL", "", Help = "When can three liquids appear.")]
    static int threeLiquidsFirstLevel = 2;
    [GameDesignParam("LEVEL", "", Help = "Max size of the level.")]
	static int levelLengthCap = 10000;
    [GameDesignParam("LEVEL", "", Help = "Max size of the level in SD devices.")]
	static int levelLengthCapSD = 30;
    [GameDesignParam("LEVEL", "", Help = "Min amount of puzzles.")]
	static int puzzleMin = 0;
    [GameDesignParam("LEVEL", "", Help = "Max amount of puzzles.")]
	static int puzzleMax = 1;
    [GameDesignParam("LEVEL", "", Help = "Min amount of bonus.")]
	static int bonusMin = 2;
    [GameDesignParam("LEVEL", "", Help = "Max amount of bonus.")]
	static int bonusMax = 2;
    [GameDesignParam("LEVEL", "", Help = "Dificulty base.")]
	static float initialTargetDifficulty = 0.33f;
    [GameDesignParam("LEVEL", "", Help = "Dificulty increment.")]
	static float targetDifficultyIncrement = 0.5f;
    [GameDesignParam("LEVEL", "", Help = "Dificulty limit.")]
	static float targetDifficultyCap = 3f;
    [GameDesignParam("LEVEL", "", Help = "Probability of the elevator module to appear.")]
	static float elevatorProbability = 0.1f;
    [GameDesignParam("LEVEL", "", Help = "Probability of sticker module to appear.")]
	static float stickerProbability = 0.9f;
	const string ZERO_ENEMY_LENGTH_WARNING = "enemyLength is less than 0, there are too many or long non-enemy areas";
    [GameDesignParam("LEVEL", "", Help = "Probability of replace areas.")]
	static float obstacleReplacementProbability = 0.3f;
	const string LEVEL_NAME = "Level";
	const string DIFFICULTY_INFO = "level generator difficulty is {0}"; 
    [GameDesignParam("LEVEL", "", Help = "Tutorial 1 fixed time.")]
	static int tutorialTime1 = 60;
    [GameDesignParam("LEVEL", "", Help = "Tutorial 2 fixed time.")]
	static int tutorialTime2 = 60;
    [GameDesignParam("LEVEL", "", Help = "Tutorial 3 fixed time.")]
	static int tutorialTime3 = 30;
    [GameDesignParam("LEVEL", "", Help = "Tutorial 4 fixed time.")]
	static int tutorialTime4 = 60;
    [GameDesignParam("LEVEL", "", Help = "Steps to boss base.")]
    static int stepsToBossInit = 100;
    [GameDesignParam("LEVEL", "", Help = "Steps to boss increment per boss.")]
    static int stepsToBossInc = 10;
    [GameDesignParam("LEVEL", "", Help = "Steps to boss limit.")]
    static int stepsToBossCap = 600;
    [GameDesignParam("LEVEL", "", Help = "Size of the level in boss level.")]
    static int lengthForBoss = 15;
    [GameDesignParam("LEVEL", "", Help = "Increment of the boss level per boss.")]
    static int incrementForBoss = 1;
    [GameDesignParam("LEVEL", "", Help = "Increment of difficulty per level.")]
    static int levelsPerDifficultyIncrement = 3;
    [GameDesignParam("LEVEL", "", Help = "Distance factor to convert steps to boss to the in game display.")]
    static float distanceScale = 1.0f;
	const int CAMERA_CORRECTION = -42; // Initial floor is not centered

	/// <summary>
	/// Converts tile counts to queue length units (4 per tile); the coroutine divides totalLength
	/// by 4 to get levelLengthInTiles back.
	/// </summary>
	int levelLength{ get{ return length * 4; } }
	int levelLengthForBoss{ get{ return lengthForBoss * 4; } }
	/// <summary>
	/// On non-HD quality the cap is levelLengthCapSD, by default 30 tiles, which is 120 units.
	/// </summary>
	int lengthCap { get { return QualitySelector.IsHD() ? levelLengthCap * 4 : levelLengthCapSD * 4; } }
	int additionalLengthPerLevel { get { return increment * 4; } }
	int additionalLengthPerLevelForBoss { get { return incrementForBoss * 4; } }
	int bossLevelReductionLength { get { return bossLevelReduction * 4; } }

	/// <summary>
	/// DesignLevel and GenerateAreas compare this against the Milliseconds part of the time since
	/// their last yield and give up the frame when it is exceeded.
	/// </summary>
	const int maxDelayMs = 30;
    /// <summary>
    /// Fetched from the store in Awake and shared with LevelInfo. While it has no remaining rounds,
    /// UpdateStepsToBoss leaves stepsGiven unchanged and ConsumeBossRund does nothing to it.
    /// </summary>
    TaldeDex.IGameTimer boss_timer;

    static LevelGenerator() {
        // A static constructor runs once before any instance is created or any static member is
        // used, so this happens before Awake reads the static fields.
        TaldeDex.RemoteGameDesign.ProcessStaticParams(typeof(LevelGenerator));
    }

	/// <summary>
	/// Runs before Start, so the memento is loaded before ResetGenerator generates the first level.
	/// Every event subscribed here is removed again in OnDestroy.
	/// </summary>
	void Awake()
	{
		spawner = GetComponent<AreaSpawner>();
		info = GetComponent<LevelInfo>();
        store = TaldeDex.Services.GetInstance().GetStore();

        boss_timer = store.GetTimer(BOSS_TIMER_ID_ROOT);

        info.SetBossTimer(boss_timer);

        EventDispatcher.onNewLevel += GenerateLevel;
		EventDispatcher.onGameOverToMainMenu += ResetGenerator;
		EventDispatcher.onEndBallKilled += EndLevel;
		EventDispatcher.onGameOver += GameOver;
		EventDispatcher.onRestart += GameOver;
		EventDispatcher.onGameStateReset += GameStateReset;
		EventDispatcher.onBossDie += BossDied;
		currentLength = 0;
		// Requires fixedLevels to hold at least four entries, or this throws.
		fixedLevels[0].levelTime = tutorialTime1;
		fixedLevels[1].levelTime = tutorialTime2;
		fixedLevels[2].levelTime = tutorialTime3;
		fixedLevels[3].levelTime = tutorialTime4;
        // Must run after bossAreas is available, because a fresh memento sizes bossesNumber from
        // bossAreas.Length.
        LoadMementoFromStorage();
        // Process bosses params
        foreach( var b_area in bossAreas ) {
            // Each boss area needs a Spawner in its children with a mobPrefab set. Every
            // MonoBehaviour on that prefab is passed to ProcessInstanceParams.
            var mobSpawner = b_area.GetComponentInChildren<Spawner>();
            var boss_instance = mobSpawner.mobPrefab.GetComponents<MonoBehaviour>();
            foreach(var param in boss_instance )
                TaldeDex.RemoteGameDesign.ProcessInstanceParams(param);
        }
    }

    /// <summary>
    /// Called from Awake and again at every StartLevelGeneration, so the memento reference is
    /// reassigned from storage at the start of each level.
    /// </summary>
    private void LoadMementoFromStorage()
    {
        var store = TaldeDex.Services.GetInstance().GetPersistentStorage();
        // Loads only when the key exists with exactly SAVE_VERSION; any other version is replaced
        // by a new Memento registered under the same key.
        if(store.HasKey(SAVE_KEY) && store.GetKeyVersion(SAVE_KEY)==SAVE_VERSION) {
            memento = store.Load<Memento>(SAVE_KEY);
        }
        else  {
            memento = new Memento();
            store.Register(SAVE_KEY,memento, SAVE_VERSION);
        }
        // A loaded memento may lack these fields. They are filled here so later code can cast
        // stepsGiven and index bossesNumber by currentBossIndex.
        if( memento.stepsGiven == null)
            memento.stepsGiven = new ProtectedInt();
        if( memento.bossesNumber==null)
           memento.bossesNumber = new int[bossAreas.Length];
    }

    /// <summary>
    /// Gets the steps to boss for the memento specified
    /// Based on each boss memento
    /// The timeout round check is done in UpdateStepsToBoss
    /// </summary>
    public int StepsToBoss() {
        // Uses the boss index chosen by SetNextBossIndex or CheckForForcedBossLevel.
        return StepsToBoss( memento.currentBossIndex );
    }

    /// <summary>
    /// During the tutorial the threshold is the rounded-up tutorial length from LevelInfo, whatever
    /// bossIndex is.
    /// </summary>
    public int StepsToBoss(int bossIndex) {
        if (IsInTutorial())
            return (int)Mathf.Ceil(info.GetTutorialLength());

        int b = 0;
        // Reads init, increment and cap from the boss area's Area component, not from the static
        // stepsToBoss fields. Example: init 100, inc 10 and this boss beaten 3 times gives 130;
        // with a cap of 120 the result is 120.
        b = bossAreas[bossIndex].GetComponent<Area>().GetBossStepsToBossInit() + bossAreas[bossIndex].GetComponent<Area>().GetBossStepsToBossInc()*memento.bossesNumber[bossIndex];
		if( b > bossAreas[bossIndex].GetComponent<Area>().GetBossStepsToBossCap() )
			b = bossAreas[bossIndex].GetComponent<Area>().GetBossStepsToBossCap();
		return b;
    }
    /// <summary>
    /// Consumes the boss rund and increment the total boss number (necesary for evaluating the boss appearance probability)
    /// This method should be called half way the boss level, to allow the death of the boss to be countable
    /// </summary>
    public void ConsumeBossRund() {
        // Consumes a round only when timers are not disabled, rounds remain and the LevelInfo
        // singleton reports a boss level. UpdateBossNumber runs either way but itself only acts on
        // boss levels.
        if( !store.IsFeatureActive(FEATURE_TIMERS) && boss_timer.RemainingRounds()>0)
            if( Singleton<LevelInfo>.GetInstance().IsBossLevel())
                boss_timer.ConsumeRound();
        UpdateBossNumber();
    }
    void EndLevel()
	{
		// The tutorial counter is advanced first. The level that completes the last fixed level
		// therefore passes the IsInTutorial check in UpdateStepsToBoss and already counts toward
		// stepsGiven.
		AdvanceTutorialLevel();
        ClearNewDiscoveries();
        // levelLengthInTiles still holds the length of the level just finished, set by
        // GenerateLevelCoroutine.
        UpdateStepsToBoss();
		UpdateStepsToBossTutorial();
		TaldeDex.Log.d("End level, stepsGiven is now {0}, level length was {1}", memento.stepsGiven, levelLengthInTiles);
	}

    void BossDied(GameObject go) {
        // Clearing fixBoss lets the next GenerateLevel call SetNextBossIndex to pick a new boss.
        memento.fixBoss = false;
    }

    /// <summary>
    /// Also subscribed to onRestart. A win-on-lose level still advances the tutorial when lost, and
    /// a lost boss level outside the tutorial switches to a different boss.
    /// </summary>
    void GameOver()
	{
		if(info.IsWinOnLose())
		{
			AdvanceTutorialLevel();
		}
		if(!IsInTutorial())
		{
			if(info.IsBossLevel())
			{
				SkipBoss();
			}
		}

	}

	void SkipBoss()
	{
        // SetNextBossIndex returns at once while fixBoss is true, so it is cleared first. It is
        // set again so GenerateLevel keeps this choice instead of reselecting. If no other boss
        // qualifies, currentBossIndex is left unchanged.
        memento.fixBoss = false;
		SetNextBossIndex(memento.currentBossIndex);
        memento.fixBoss = true;
	}

	bool IsInTutorial()
	{
		// True while fewer fixed levels are completed than configured; completedFixedLevels is an
		// index into fixedLevels while this holds.
		return memento.completedFixedLevels < fixedLevels.Length;
	}

	void AdvanceTutorialLevel()
	{
		// The guard stops completedFixedLevels at fixedLevels.Length, so it never indexes past the
		// array.
		if(IsInTutorial())
		{
			memento.completedFixedLevels ++;
		}
	}

    /// <summary>
    /// Updates the steps taken towards the boss, as current memento index, accumulativewise
    /// These steps are used later in a timout to goto check
    /// </summary>
    public void UpdateStepsToBoss()
    {
        // With no timer rounds left, steps toward the boss are frozen.
        if (boss_timer.RemainingRounds() <= 0)
            return;
        // Because we save also in game game play, we need it to only happen if for sure we're generating a new level from scratch
        if ( !IsInTutorial() && !info.IsGeneratingLevel() && !info.IsBossLevel())
        {
            // Kept so GetPreviousStepsGiven can report the value from before this level was added.
            previousStepsGiven = (int)(memento.stepsGiven);
            // Adds the finished level's length in tiles, then caps at the boss threshold. Example:
            // 90 steps plus 25 with a threshold of 100 gives 115, capped to 100. The next
            // StartLevelGeneration sees 100 >= 100 and makes a boss level.
            memento.stepsGiven = (ProtectedInt)((int)memento.stepsGiven + levelLengthInTiles);
            int b = StepsToBoss(memento.currentBossIndex);
            if ((int)memento.stepsGiven > b)
                memento.stepsGiven = (ProtectedInt)b;
        }
    }

	public void UpdateStepsToBossTutorial()
	{
		// Accumulates every non-boss level with no cap, independent of stepsGiven.
		if(!info.IsBossLevel())
			memento.stepsGivenTutorial += levelLengthInTiles;
	}

	/// <summary>
	/// Updates the number of times a boss type has won relative to all the bosses
	/// </summary>
	void UpdateBossNumber() {
		// Increments the per-type and overall boss counters. SetNextBossIndex only chooses a new
		// boss here if fixBoss was already cleared, for example by BossDied.
		if(info.IsBossLevel())
		{
			memento.bossesNumber[memento.currentBossIndex]++;
            memento.overallBossNumber++;
            SetNextBossIndex(); // UI Feedback about the next boss at PreBoss level
        }
    }

	/// <summary>
	/// Replaces progress with a new Memento. Its null stepsGiven and bossesNumber are filled by the
	/// next LoadMementoFromStorage.
	/// </summary>
	void GameStateReset()
	{
        var store = TaldeDex.Services.GetInstance().GetPersistentStorage();
        memento = new Memento();
		store.Register(SAVE_KEY,memento, SAVE_VERSION);
	}

    void Start()
	{
		// Must be found before any level is generated, because both level paths assign
		// questionMarkSpawner.ForceDisable.
		questionMarkSpawner = FindObjectOfType<QuestionMarkSpawner>() as QuestionMarkSpawner;
		ResetGenerator();
    }

	private void OnDestroy()
	{
		// Mirrors every subscription made in Awake, so the static EventDispatcher events no longer
		// call into a destroyed generator.
		EventDispatcher.onNewLevel -= GenerateLevel;
		EventDispatcher.onGameOverToMainMenu -= ResetGenerator;
		EventDispatcher.onEndBallKilled -= EndLevel;
		EventDispatcher.onGameOver -= GameOver;
		EventDispatcher.onRestart -= GameOver;
		EventDispatcher.onGameStateReset -= GameStateReset;
		EventDispatcher.onBossDie -= BossDied;
	}

	/// <summary>
	/// Also runs on game over to main menu. It restarts placement at 0, clears zone and per-run
	/// boss counts, and generates a new level.
	/// </summary>
	void ResetGenerator()
	{
		currentLength = 0;
		spawner.ResetState();
        info.ResetState();
        zoneNumber = 0;
        bossNumberInRun = 0;
		GenerateLevel();
	}

	/// <summary>
	/// Generates the level from the seed
	/// </summary>
	/// <param name="seed">Seed</param>
	public void GenerateWithSeed(string seed) {
		// Unlike ResetGenerator, zoneNumber and bossNumberInRun are not reset, and the seed is
		// reported to analytics before generation.
		currentLength = 0;
		spawner.ResetState();
		info.ResetState();

		Singleton<GamePlayAnalytics>.GetInstance().SeedUsed(seed);

        GenerateLevel(seed);
    }

	void GenerateLevel()
	{
        GenerateLevel(null);
    }

	void GenerateLevel(string seed)
	{
        // A boss is chosen only when none is fixed. Setting fixBoss keeps the same boss across
        // later levels until BossDied, SkipBoss or a forced discovery changes it.
        if (!memento.fixBoss) {
            SetNextBossIndex();
            memento.fixBoss = true;
        }
        info.ForceSeed(seed);
        StartLevelGeneration();
	}

	/// <summary>
	/// worldNumber -1 continues the current run. Any other value jumps to zone worldNumber * 3; for
	/// example 2 gives zoneNumber 6, and a non-boss level then increments it to 7 in the coroutine.
	/// </summary>
	public void StartLevelGeneration(int worldNumber = -1)
	{
		var statistics = new LevelStats();
        LoadMementoFromStorage();
		// Runs after the boss choice in GenerateLevel, so a new boss discovery overrides that
		// choice. It does not itself make the level a boss level.
		CheckForForcedBossLevel();
		onStartGeneration();
		if(worldNumber == -1)
		{
			// Stored zero-based; onStopGeneration reports levelNbr + 1.
			statistics.levelNbr = info.GetLevelNbr () - 1;
			statistics.isTutorialLevel = false;
			statistics.levelTime = 0;
			statistics.winOnLose = false;
			// A boss level is chosen once accumulated steps reach the current boss's threshold
			// from StepsToBoss.
			statistics.isBossLevel = (int)memento.stepsGiven >= StepsToBoss(memento.currentBossIndex);
		}
		else
		{
			specificWorldStart = true;
            // Removed again by the coroutine after the camera is repositioned.
            Singleton<UIWidgetMaker>.GetInstance().MakeWaitingScreen(false);
            zoneNumber = worldNumber * 3;
			statistics.levelNbr = zoneNumber;
			statistics.isTutorialLevel = false;
			statistics.levelTime = 0;
			statistics.winOnLose = false;
			statistics.isBossLevel = (int)memento.stepsGiven >= StepsToBoss(memento.currentBossIndex);
		}
		StartCoroutine(GenerateLevelCoroutine(statistics));
	}

	IEnumerator GenerateLevelCoroutine(LevelStats stats)
	{
		var levelQueue = new AreasQueue(info);
		// Tells the level info to alert about the level generation
		if(stats.isBossLevel)
		{
            // Boss levels take difficulty 0 and boss counters from the memento, and do not advance
            // zoneNumber.
            info.SetDifficulty(0); // 0 easy, 1 medium, 2 difficult
            info.SetBossDifficulty(memento.bossesNumber[memento.currentBossIndex]); // boss number 0,1,2 per type
            info.SetBossNumber(memento.overallBossNumber);
            info.SetBossNumberByType(memento.bossesNumber[memento.currentBossIndex]);
            bossNumberInRun++;
        }
		else
		{
			// Integer division. With levelsPerDifficultyIncrement 3, levels 0-2 get difficulty 0
			// and level 7 gets 2.
			info.SetDifficulty(stats.levelNbr / levelsPerDifficultyIncrement);
			zoneNumber++;
		}
		// Runs after zoneNumber is updated, and before every GetLevelType call that indexes the
		// ModuleGroup arrays.
		info.CalculateLevelType(stats.isBossLevel, zoneNumber);

		Singleton<Seeder>.GetInstance().NewLevel();
        // The old level is fully cleaned and the new Level root created before any area is queued
        // or spawned.
        yield return StartCoroutine(HandleLevelCleaning());
        yield return null;
		// 1-based number of the fixed level being built, or 0 for regular levels.
		int fixedLevelNumber = 0;
		if(memento.completedFixedLevels < fixedLevels.Length)
		{
			fixedLevelNumber = memento.completedFixedLevels + 1;
			// The fixed level may overwrite stats.isBossLevel, but the boss or difficulty setup
			// above has already used the step-based value.
			yield return StartCoroutine(GenerateFixedLevel (stats, levelQueue));
		}
		else 
		{
			var b = new BoxedLevelQueue(levelQueue);
			yield return StartCoroutine (GenerateRegularLevel (stats, b));
			// Reads back the queue that the filter passes replaced inside GenerateRegularLevel.
			levelQueue = b.levelQueue;
			// Regular levels undo any question mark suppression left by a tutorial level.
			questionMarkSpawner.ForceDisable = false;
		}

		// Converts queue units back to tiles; EndLevel later adds this to the step counters.
		levelLengthInTiles = (int)levelQueue.totalLength / 4;
		yield return StartCoroutine(GenerateAreas (levelQueue));

		currentLength += interlevelGap;
		// moveTutorial is true only while no fixed level has been completed.
		onStopGeneration(stats.levelNbr + 1, stats.isBossLevel, stats.isTutorialLevel, stats.levelTime, stats.winOnLose, zoneNumber, memento.overallBossNumber, bossNumberInRun, memento.completedFixedLevels == 0, fixedLevelNumber);
		if(specificWorldStart)
		{
			specificWorldStart = false;
			Singleton<CameraManager>.GetInstance().transform.position = new Vector3(10,64,info.GetInitialFloor().transform.position.z + CAMERA_CORRECTION);
            Singleton<UIWidgetMaker>.GetInstance().DestroyWaitingScreen();
        }
        store.InTutorial(stats.isTutorialLevel);

        if(stats.isBossLevel)
		{
			// Boss levels report 6 instead of their level type.
			EventDispatcher.LevelGenerated(6);
		}
		else
		{
			var d = info.GetLevelType();
            EventDispatcher.LevelGenerated(d);
        }

        var service = TaldeDex.Services.GetInstance();
        var storage = service.GetPersistentStorage();
        // Persists the memento after every generated level, including the stepsGiven reset made
        // for boss levels.
        storage.SaveAll();
    }

    IEnumerator GenerateRegularLevel(LevelStats stats, BoxedLevelQueue b) {
        TaldeDex.Log.d("Generating REGULAR level {0}, eff level {1}", stats.levelNbr, stats.levelNbr);
        // The opening area comes from the group for the current level type and one easy enemy area
        // follows. Their combined length is passed on as the initial length budget.
        b.levelQueue.Enqueue(GetRandomArea(initialAreas[Singleton<LevelInfo>.GetInstance().GetLevelType()].areas, info));
        b.levelQueue.Enqueue(GetRandomArea(easyEnemiesAreas, info));
		CalculateLevelStats(stats, b.levelQueue.totalLength);
		// The elevator is queued only when rolled in CalculateLevelStats and all its stickers are
		// owned.
		if(stats.isElevatorPresent)
			if(elevatorArea.GetComponent<NeedsStickers>().HasAllStickers ())
				b.levelQueue.Enqueue(elevatorArea);
		// Queue start to store areas
        spaceTimeyGenerated = false;
		// Replaces some enemy areas of each difficulty with obstacle areas for the current level
		// type.
		stats.easyEnemies = FilterEnemiesIntoObstacles (stats.easyEnemies, easyObstaclesAreas[Singleton<LevelInfo>.GetInstance().GetLevelType()].areas);
		stats.mediumEnemies = FilterEnemiesIntoObstacles (stats.mediumEnemies, mediumObstaclesAreas[Singleton<LevelInfo>.GetInstance().GetLevelType()].areas);
		stats.hardEnemies = FilterEnemiesIntoObstacles (stats.hardEnemies, hardObstaclesAreas[Singleton<LevelInfo>.GetInstance().GetLevelType()].areas);
		if(info.GetLevelType() == 0)
			AddNewDiscoveries(stats);
		yield return StartCoroutine(DesignLevel(b.levelQueue, stats));
        // The filters run in this order because FilterBonusEndingArea needs lastArea or
        // preBridgeArea still in the queue, and the mini boss is inserted after pair
        // deduplication.
        b.levelQueue = FilterBonusEndingArea(b.levelQueue, stats);
        b.levelQueue = FilterSucesivePairs(b.levelQueue);
        if (stats.isMiniBossLevel)
        	b.levelQueue = FilterMiniBossPosition(b.levelQueue, stats.miniBossAreas);
    }

    IEnumerator GenerateFixedLevel(LevelStats stats, AreasQueue levelQueue) {
        TaldeDex.Log.d("Generating FIXED level {0}", memento.completedFixedLevels);
        // completedFixedLevels indexes the next fixed level; the caller only reaches this while
        // IsInTutorial holds.
        var fixedLevel = fixedLevels[memento.completedFixedLevels];
        stats.isTutorialLevel = true;
        stats.isBossLevel = fixedLevel.isBossLevel;
        stats.levelTime = fixedLevel.levelTime;
        stats.winOnLose = fixedLevel.winOnLose;
        questionMarkSpawner.ForceDisable = fixedLevel.noQuestionMark;
        if (fixedLevel.isBossLevel) {
            info.SetDifficulty(0); // 0 easy, 1 medium, 2 difficult
            info.SetBossNumber(memento.overallBossNumber);
            info.SetBossNumberByType(memento.bossesNumber[memento.currentBossIndex]);
            // Always takes the boss name from the last fixed level.
            info.SetBossName(fixedLevels[fixedLevels.Length - 1].bossName);
        }
        yield return null;
        foreach (var area in fixedLevel.areas) {
            levelQueue.Enqueue(area);
        }
    }

	/// <summary>
	/// Handles the level cleaning.
	/// Note the the IEnumerator type and the yield return statements make this 
	/// function run in parallel (ish) with the rest of the game.
	/// Allows the game to keep animating etc, then pops when the rest of the function is done.
	/// In reference to the jittering when deleting the old level
	/// </summary>
	/// <returns>The level cleaning.</returns>
	IEnumerator HandleLevelCleaning()
	{
		// Each existing LevelCleaner is renamed and then cleaned one after another, each coroutine
		// finishing before the next starts.
		foreach(LevelCleaner cleaner in FindObjectsOfType<LevelCleaner>())
		{
			// The second check catches Unity objects already destroyed, for example by an earlier
			// cleaner in this loop.
			if(cleaner == null || cleaner.Equals(null))
				continue;

			cleaner.Rename();
			yield return StartCoroutine(cleaner.CleanCoroutine());
		}
		// MaxiCap, parent for the object limit, counts all children for checkoing max object count
        // It had to be renamed to Level, otherwise we'll get 2 LevelCaps, because the cleaner can search only name based
		var level = new GameObject(LEVEL_NAME);
		// The new root gets a LevelCleaner so the next level's cleaning finds it. onNewLevelObject
		// lets listeners attach to it.
		level.AddComponent<LevelCleaner>();
	    level.AddComponent<LevelCap>();
        onNewLevelObject(level);
	}

	/// <summary>
	/// Calculates the level stats according to the given initial length
	/// </summary>
	/// <param name="stats">Stats.</param>
	/// <param name="initialAreaLength">Initial area length in tiles</param>
	void CalculateLevelStats(LevelStats stats, float initialAreaLength)
	{
		// target difficulty is the difficulty of the current level
		// it gradually become harder to calm players down if they are muddling around
		var levelInRange = stats.levelNbr % levelsPerDifficultyIncrement;
		// Target cycles within each block of levels. With defaults, levelNbr 4 gives 4 % 3 = 1 and
		// 0.33 + 0.5 * 1 = 0.83, then level 6 falls back to 0.33. Boss levels use 0.5.
		var target = stats.isBossLevel ? 0.5f : Mathf.Clamp(initialTargetDifficulty + targetDifficultyIncrement * levelInRange, 0, targetDifficultyCap);
		var levelLength = this.levelLength + additionalLengthPerLevel * stats.levelNbr;
		if(stats.isBossLevel)
			levelLength = this.levelLengthForBoss + additionalLengthPerLevelForBoss * (memento.bossesNumber[memento.currentBossIndex] - 1);
        TaldeDex.Log.d(DIFFICULTY_INFO, target);
		stats.levelInitialLength = initialAreaLength;
		// With the default threshold of 2, level 0 gets 2 liquids and later levels get 3.
		stats.liquidAmount = stats.levelNbr < threeLiquidsFirstLevel - 1 ? 2 : 3;
		stats.finalLength = Mathf.Min(levelLength, lengthCap) - (stats.isBossLevel ? bossLevelReductionLength : 0);
		// Integer spacing of liquid areas. Example: finalLength 400 with 3 liquids gives a gap of
		// 100, so liquids are due at queue lengths 100, 200 and 300.
		stats.liquidGap = Mathf.RoundToInt(stats.finalLength) / (stats.liquidAmount +1);
		stats.isMiniBossLevel = stats.levelNbr >= miniBossFirstLevel - 1;

        if ( stats.isBossLevel)
            memento.stepsGiven = (ProtectedInt)0;

        stats.miniBossAreas = target < 0.5f ? mediumMiniBossAreas : hardMiniBossAreas;
		stats.sticker = new AreasQueue(info);
		stats.isStickerPresent = info.random.value < stickerProbability;
		if(stats.isStickerPresent)
			stats.sticker.Enqueue(stickerArea);
		stats.isElevatorPresent = info.random.value < elevatorProbability;
		// Before puzzlesFirstLevel no puzzles are selected; once allowed, an elevator lowers both
		// puzzle bounds by one.
		if(stats.levelNbr < puzzlesFirstLevel - 1)
			stats.puzzles = AreasQueue.SelectAreas(puzzleAreas, 0, 0, info);
		else
			stats.puzzles = AreasQueue.SelectAreas(puzzleAreas, puzzleMin - (stats.isElevatorPresent ? 1 : 0), puzzleMax - (stats.isElevatorPresent ? 1 : 0), info);
		stats.bonus = AreasQueue.SelectAreas(bonusAreas[Singleton<LevelInfo>.GetInstance().GetLevelType()].areas, bonusMin, bonusMax, info);
		stats.liquids = BuildLiquidAreas(stats.liquidAmount, stats.miniBossAreas, stats.isMiniBossLevel);
		float allOtherAreaLength = stats.puzzles.totalLength+stats.bonus.totalLength+stats.sticker.totalLength;
		// Enemy budget is what remains of finalLength. Example: 400 - (40 puzzles + 60 bonus + 20
		// sticker) - 40 initial - 90 liquids = 150.
		float enemyLength = stats.finalLength - allOtherAreaLength - stats.levelInitialLength-stats.liquids.totalLength;
		if(enemyLength <= 0)
		{
			// With no budget left, a single 4-unit enemy allowance is used: easy at target 0,
			// medium below 0.5, hard otherwise.
			if(target == 0)
			{
				stats.hardEnemyLength = 0;
				stats.mediumEnemyLength = 0;
				stats.easyEnemyLength = 4;
			}
			else
			{
				stats.hardEnemyLength = target < 0.5f ? 0 : 4;
				stats.mediumEnemyLength = target < 0.5f ? 4 : 0;
				stats.easyEnemyLength = 0;
			}
		}
		else if(target < 1)
		{
			// Splits the budget by target. Example: 150 at 0.83 gives hard 83, medium 41.5 and
			// easy 25.5.
			stats.hardEnemyLength = enemyLength * target * 2/3;
			stats.mediumEnemyLength = enemyLength * target/3;
			stats.easyEnemyLength = enemyLength - stats.mediumEnemyLength - stats.hardEnemyLength;
		}
		else 
		{
			// A target of 1 or more puts the whole budget into hard enemies.
			stats.hardEnemyLength = enemyLength;
			stats.mediumEnemyLength = 0;
			stats.easyEnemyLength = 0;
		}
		stats.stickerProbability = stats.sticker.totalLength/(enemyLength + allOtherAreaLength);
		// Enemies compete against puzzles and bonus only. Example: 150 / (150 + 100) = 0.6. With a
		// non-positive budget this is zero or less, so enemies are placed only once no puzzles or
		// bonus are left.
		stats.enemyProbability = (enemyLength)/(enemyLength + allOtherAreaLength - stats.sticker.totalLength);
		if(stats.puzzles.Count+stats.bonus.Count > 0)
			stats.puzzleProbability = (float)stats.puzzles.Count/(stats.puzzles.Count+stats.bonus.Count);
		else
			stats.puzzleProbability = 0;
		stats.easyEnemies = AreasQueue.SelectAreas(easyEnemiesAreas, stats.easyEnemyLength, info);

		if (info.GetLevelType() == 5) {
			// Level type 5 uses the second hard enemy group; every other type uses the first.
			stats.hardEnemies = AreasQueue.SelectAreas(hardEnemiesAreas[1].areas, stats.hardEnemyLength, info);
		} else {
			stats.hardEnemies = AreasQueue.SelectAreas(hardEnemiesAreas[0].areas, stats.hardEnemyLength, info);
		}

		// Each selected medium enemy area is then replaced by stickerArea with probability
		// stickerProbability.
		stats.mediumEnemies = FilterAreasIntoStickers(AreasQueue.SelectAreas(mediumEnemiesAreas, stats.mediumEnemyLength, info));
	}

    IEnumerator DesignLevel(AreasQueue levelQueue, LevelStats levelStats)
	{		
		// Because each frame that passes is a frame rendered, usually this function
		// Makes alot of generations and the game does not render anything till is done,
		// the excessive updates make the game 'invisible' to the main thread and
		// make the caugth in a 'Application not responding' warning.
		// This strikingly resolves that issue.
		var lastYield = DateTime.Now;
		// Counts liquids placed so far; the next is due at liquidGap times this count plus one.
		int spawnedLiquids = 0;
		// stats.sticker is never dequeued here, so its count only keeps the loop going until a
		// branch finds its category empty and breaks. Any liquids or stickers left at that point
		// are not placed.
		while(AreAreasLeft(levelStats)) {
			float nextLiquidPosition = levelStats.liquidGap * (spawnedLiquids + 1);
			// Liquids take priority once the queue has grown past the next liquid position.
			if(levelQueue.totalLength >= nextLiquidPosition && spawnedLiquids < levelStats.liquidAmount) {
                levelQueue.Enqueue(levelStats.liquids.Dequeue());
				spawnedLiquids++;
			}
			else if (info.random.value < levelStats.enemyProbability && AreEnemyAreasLeft(levelStats) || !AreSpecialAreasLeft(levelStats)) {
				// Easy enemies are used before medium and medium before hard, so difficulty rises
				// along the level.
				if(levelStats.easyEnemies.Count > 0)
					levelQueue.Enqueue(levelStats.easyEnemies.Dequeue());
				else if(levelStats.mediumEnemies.Count > 0)
					levelQueue.Enqueue(levelStats.mediumEnemies.Dequeue());
				else if(levelStats.hardEnemies.Count > 0)
					levelQueue.Enqueue(levelStats.hardEnemies.Dequeue());
				else
					break;
			}
			else{
				if(levelStats.puzzles.Count > 0 && (info.random.value < levelStats.puzzleProbability || levelStats.bonus.Count == 0))
				{
					var area = levelStats.puzzles.Dequeue();
					var stickerArea = area.GetComponent<NeedsStickers>();
					// A puzzle whose stickers are not all owned is dequeued and dropped, not
					// placed.
					if(stickerArea != null)
					{
						if(stickerArea.HasAllStickers())
						{
							levelQueue.Enqueue(area);
                        }
                    }
					else
					{
						levelQueue.Enqueue(area);
					}
				}
				else if(levelStats.bonus.Count > 0)
				{
					var area = levelStats.bonus.Dequeue();
					levelQueue.Enqueue(area);
				}
				else
					break;
			}
			var now = DateTime.Now;
			// Yields a frame when the time check exceeds maxDelayMs, so long generation spreads
			// over several frames.
			if((now - lastYield).Milliseconds > maxDelayMs) {
				lastYield = now;
				yield return null;
			}
		}
        // Boss levels end with the bridge, boss and bridge sequence; other levels end with
        // lastArea.
        if (levelStats.isBossLevel) {
            levelQueue.Enqueue(preBridgeArea);
            levelQueue.Enqueue(GetBossArea());
            levelQueue.Enqueue(postBridgeArea);

        } else {
            levelQueue.Enqueue(lastArea);
        }
    }

	IEnumerator GenerateAreas(AreasQueue queue)
	{
		TaldeDex.Log.d("Will generate areas, totalLength = {0}", queue.totalLength);
	
		var lastYield = DateTime.Now;
		// The loop ends only when the queue is empty, so SpawnNext has to remove the area it
		// spawns.
		while(queue.Count > 0) {
			// SpawnNext receives the current position and returns the length it used, which moves
			// the next spawn point forward.
			currentLength += spawner.SpawnNext(currentLength, queue);
			var now = DateTime.Now;
			if((now - lastYield).Milliseconds > maxDelayMs) {
				lastYield = now;
				yield return null;
			}
		}
	}

	/// <summary>
	/// Gets the Boss area. Fallback in case of a non BossArea game object with a reference to the boss
	/// </summary>
	public GameObject GetBossArea() {
		// The name is read through ActivationRedirection to BossHandler. Any failure is logged and
		// the boss area is still returned.
		try {
			info.SetBossName(bossAreas[memento.currentBossIndex].GetComponent<ActivationRedirection>().destination.GetComponent<BossHandler>().GetBossName());
		} catch(Exception e) {
			TaldeDex.Log.e("Error retrieving boss name: " + e.Message);
		}
		return bossAreas[memento.currentBossIndex];
    }

    /// <summary>
    /// Gets the boss probability, and availability relative to all the maps, based on the scores
	/// while keeping into account if the sticker is not unlocked. Use always at the beggining of
    /// the level and when the boss appears.
	/// </summary>
	private void SetNextBossIndex(int skipedBossIndex = -1)
	{
        // While a boss is fixed, selection is skipped entirely.
        if (memento.fixBoss)
            return;
		Dictionary<int, GameObject> bosses = new Dictionary<int, GameObject>();
		for(int i = 0; i < bossAreas.Length; i++) 
		{
			if( skipedBossIndex != -1 && i == skipedBossIndex )
				continue;
			var needs = bossAreas[i].GetComponent<NeedsStickers>();
			// Candidates are bosses other than the skipped one whose stickers are all owned, or
			// that need none.
			if(needs == null || (needs != null && needs.HasAllStickers()))
				bosses.Add(i, bossAreas[i]);
		}
		foreach( int j in bosses.Keys)
		{
			// A candidate that has never been beaten is chosen first, taking the first in the
			// dictionary's enumeration order.
			if(memento.bossesNumber[j] == 0)
			{
				memento.currentBossIndex = j;
				return;
			}
		}
		if( bosses.Count > 0)
		{
			// Roulette selection. Example: probabilities 1, 1, 2 give shares 0.25, 0.25 and 0.5; a
			// roll of 0.6 passes the first two (0.35, then 0.1) and picks the third.
			var probability = UnityEngine.Random.value;
			// Shares are normalized over all boss areas, including excluded ones. The candidates'
			// shares can then sum to less than 1, and a high roll leaves currentBossIndex
			// unchanged.
			foreach( int j in bosses.Keys )
			{
				if( probability > RelativeProbability(bosses[j]) )
				{
					probability -= RelativeProbability(bosses[j]);
				}
				else
				{
					memento.currentBossIndex = j;
					return;
				}
			}
		}
	}

	/// <summary>
	/// Gets the boss relative probability.
	/// The relative probability is normalyzed distribution the difference between the total boss area piecewise total probabilty (sum of each boss area probability)
	/// and the bossArea (boss specific currently checking on) probability.
	/// </summary>
	/// <returns>The relative probability.</returns>
	/// <param name="bossArea">Boss area.</param>
	private float RelativeProbability(GameObject bossArea)
	{
		float sum = 0;
		foreach(GameObject bossArea2 in bossAreas)
		{
			// Sums every boss area in bossAreas, not only the candidates passed to the roulette.
			sum+=bossArea2.GetComponent<Area>().GetBossProbability();	
		}
		return (bossArea.GetComponent<Area>().GetBossProbability()/sum);
	}

	private int[] ShuffleNotRepeatingLast(int[] objs)
	{
		// Records the value at the last position before shuffling, then runs a forward random swap
		// shuffle.
		int last = objs[objs.Length-1];
		for(int i = 0; i < objs.Length; i++)
		{
			int temp = objs[i];
			int randomIndex = UnityEngine.Random.Range(i, objs.Length);
			objs[i] = objs[randomIndex];
			objs[randomIndex] = temp;
		}
		// If that value landed first, it is swapped with a different random position. For a single
		// element the loop is skipped and it swaps with itself.
		if(objs[0] == last)
		{
			int swap = objs[0];
			int randomIndex = UnityEngine.Random.Range(0, objs.Length);
			while(randomIndex == 0 && objs.Length > 1)
			{
				randomIndex = UnityEngine.Random.Range(0, objs.Length);
			}
			objs[0] = objs[randomIndex];
			objs[randomIndex] = swap;
		}
		return objs;
	}

	public static GameObject GetRandomArea(GameObject[] areas, LevelInfo info)
	{
		int count = 0;
		GameObject area;
		do
		{
			// Draws use info.random, so results follow the level seed. Up to
			// MAX_RANDOM_AREAS_TRIES draws look for an area whose stickers are all owned.
			area = areas[info.random.Range(0, areas.Length)];
			var needs = area.GetComponent<NeedsStickers>();
			if(needs == null || needs.HasAllStickers())
				return area;
			count++;
		} while(count < MAX_RANDOM_AREAS_TRIES);
        // Falls back to the first usable area in array order. If none is usable, a random area is
        // returned regardless of stickers.
        for (int i = 0; i < areas.Length; i++) {
				area = areas[i];
				var needs = area.GetComponent<NeedsStickers>();
				if ( needs == null || needs.HasAllStickers())
					return areas[i];
		}
        return areas[info.random.Range(0, areas.Length)];
    }

	private AreasQueue BuildLiquidAreas(int liquidAmount, GameObject[] miniBossAreas, bool spawnBoss) {
		AreasQueue liquids = new AreasQueue(info);
		if(isolatedLiquidAreas.Length == 0 || miniBossLiquidAreas.Length == 0)
			return liquids;
		for(int i = 0; i < liquidAmount; i++) {
			// The middle slot takes a mini boss liquid: index 1 for both 2 and 3 liquids.
			if(i == liquidAmount / 2) {
				liquids.Enqueue(GetRandomArea(miniBossLiquidAreas, info));
			}
			else {
				liquids.Enqueue(GetRandomArea(isolatedLiquidAreas, info));
			}
		}
		return liquids;
	}

	/// <summary>
	/// Checks for areas left.
	/// </summary>
	/// <returns><c>true</c>, if for areas left, <c>false</c> otherwise.</returns>
	/// <param name="stats">Queues of the current level</param>
	private bool AreAreasLeft(LevelStats stats) {
		// Includes stats.sticker, unlike the enemy and special checks below.
		return stats.bonus.Count > 0 || stats.puzzles.Count > 0 || stats.liquids.Count > 0 || stats.easyEnemies.Count > 0 || stats.mediumEnemies.Count > 0 || stats.hardEnemies.Count > 0 || stats.sticker.Count > 0;
	}

	private bool AreEnemyAreasLeft(LevelStats stats) {
		return stats.easyEnemies.Count > 0 || stats.mediumEnemies.Count > 0 || stats.hardEnemies.Count > 0;
	}

	private bool AreSpecialAreasLeft(LevelStats stats) {
		return stats.bonus.Count > 0 || stats.puzzles.Count > 0;
	}


	private bool AreAreasLeftExceptSticker(LevelStats stats) {
		return stats.bonus.Count > 0 || stats.puzzles.Count > 0 || stats.liquids.Count > 0 || stats.easyEnemies.Count > 0 || stats.mediumEnemies.Count > 0 || stats.hardEnemies.Count > 0;
	}

	private bool spaceTimeyGenerated;

	private void AddSpaceTimey(GameObject area) {
		if(spaceTimeyGenerated)
			return;
		if(info.random.value >= spaceTimeyAreaProbability) 
			return;
		spaceTimeyGenerated = true;
		var floor = area.GetComponentInChildren<Floor>();
		// Centers the spawner on the area's floor, two tiles further along x, and offsets it by
		// the area's z position.
		var y = Mathf.Floor(floor.height / 2f) * floor.tileSize.y + 0;
		var x = Mathf.Floor(floor.width / 2f) * floor.tileSize.x + floor.tileSize.x*2;
		var spawner = Pool.Instantiate(spaceTimeySpawnerPrefab, new Vector3(x, 0, y + area.transform.position.z), Quaternion.identity);
		spawner.transform.SetParent(area.transform);
    }

    private AreasQueue FilterEnemiesIntoObstacles(AreasQueue areasQueue, GameObject[] replacementAreas) {
		AreasQueue equivalentAreas = new AreasQueue(info);
		// For a queue of several areas, the final entry may only be replaced if an earlier
		// original was kept, so at least one original area survives. Example: three areas all
		// rolling below the probability give obstacle, obstacle, original. A single-entry queue
		// can be fully replaced.
		bool capQueue = areasQueue.Count > 1;
		bool hadLastArea = false;
		while(areasQueue.Count > 0) {
			var area = areasQueue.Dequeue();
			if(info.random.value < obstacleReplacementProbability) {
				if(!capQueue || hadLastArea || areasQueue.Count != 0) {
					equivalentAreas.Enqueue(GetRandomArea(replacementAreas, info));
					continue;
				}
            }

            hadLastArea = true;
            equivalentAreas.Enqueue(area);
        }
		return equivalentAreas;
	}

	private AreasQueue FilterAreasIntoStickers(AreasQueue areasQueue) {
		AreasQueue equivalentAreas = new AreasQueue(info);
		while(areasQueue.Count > 0) {
			var area = areasQueue.Dequeue();
			// Each medium area independently becomes stickerArea, with default probability 0.9.
			if(info.random.value < stickerProbability) {
				equivalentAreas.Enqueue(stickerArea);
			} else {
				equivalentAreas.Enqueue(area);
			}
		}
		return equivalentAreas;
	}

    private AreasQueue FilterSucesivePairs(AreasQueue areasQueue) {
        AreasQueue equivalentAreas = new AreasQueue(info);
        GameObject last=null;
        while(areasQueue.Count > 0) {
            GameObject current = areasQueue.Dequeue();
            // Only an area identical to the one placed before it is swapped.
            if ( last==current)
                foreach (SucesivePair pair in sucesivePairs) { // one time
                    if (pair.match (current)) {
                        current = pair.pair (current);
                    }
                }
            // Comparison uses the value after replacement, so the next area is checked against
            // what was actually queued.
            last = current;
            equivalentAreas.Enqueue (current);
        }
        return equivalentAreas;
    }

    private AreasQueue FilterBonusEndingArea(AreasQueue areasQueue, LevelStats stats) {
		AreasQueue result = new AreasQueue(info);
        GameObject pre_current = null, current=null;
        while(areasQueue.Count > 0) {
            current = areasQueue.Dequeue();
            // Copies areas up to the first lastArea or preBridgeArea while holding back the one
            // just before it. At least one area must precede that marker.
            if (current == lastArea || current ==preBridgeArea) {
                break;
            }
            if( pre_current )
                result.Enqueue(pre_current);
            pre_current = current;
        }
		// The held area is kept if it may end a level. Otherwise it is dropped and replaced by a
		// leftover easy, medium or hard enemy area, or a random hard one. Example: [start, E1, B1,
		// last] with B1 invalid becomes [start, E1, X, last].
		if(pre_current.GetComponent<Area>().validAsLastArea) {
			result.Enqueue(pre_current);
		}
		else if(stats.easyEnemies.Count > 0) {
			result.Enqueue(stats.easyEnemies.Dequeue());
		}
		else if(stats.mediumEnemies.Count > 0) {
			result.Enqueue(stats.mediumEnemies.Dequeue());
		}
		else if(stats.hardEnemies.Count > 0) {
			result.Enqueue(stats.hardEnemies.Dequeue());
		}
		else {
			result.Enqueue(GetRandomArea(hardEnemiesAreas[0].areas, info));
		}
		result.Enqueue(current);
		while(areasQueue.Count > 0) {
			var area = areasQueue.Dequeue();
			result.Enqueue(area);
		}
		return result;
	}

	private AreasQueue FilterMiniBossPosition(AreasQueue areasQueue, GameObject[] miniBossAreas) {
		AreasQueue modifiedQueue = new AreasQueue(info);
		// Uses UnityEngine.Random rather than info.random. Example: 10 areas give Range(2, 7), so
		// a position from 2 to 6, and the mini boss goes right after the area at that index.
		int position = UnityEngine.Random.Range(2, areasQueue.Count-3);
		int count = 0;
		while(areasQueue.Count > 0) {
			var area = areasQueue.Dequeue();
			modifiedQueue.Enqueue(area);
			if(count++ == position)
				modifiedQueue.Enqueue(GetRandomArea(miniBossAreas, info));
		}
		return modifiedQueue;
	}

	private List<string> newDiscoveriesInUse = new List<string>();
	private void AddNewDiscoveries(LevelStats stats) {
		if(!Discoveries.Instance.HasNewDiscovery())
			return;
		var discos = Discoveries.Instance.GetNewDiscoveries();
		foreach(var disco in discos) {
			GameObject area = null;
			// Discoveries whose sticker already appears in the level's areas get no extra area.
			// The id is recorded in newDiscoveriesInUse either way.
			if(!stats.ContainStickers(new string[] { disco.id })) {
				for(int i = 0; i < newDiscoveryAreas.Length; i++) {
					var needs = newDiscoveryAreas[i].GetComponent<NeedsStickers>();
					// Takes the first unlocked discovery area whose stickers include this
					// discovery's id.
					if(needs != null && needs.HasAllStickers() && needs.ContainsStickers(new string[] { disco.id })) {
						area = newDiscoveryAreas[i];
						break;
					}
				}
			}
			newDiscoveriesInUse.Add(disco.id);
			if(area != null)
				stats.easyEnemies.Enqueue(area);
		}
	}

	private void ClearNewDiscoveries() {
		// The list is cleared only when a StickerManager instance exists; otherwise the ids stay
		// recorded.
		if(newDiscoveriesInUse.Count <= 0 || Singleton<StickerManager>.GetInstance() == null) 
			return;
		newDiscoveriesInUse.Clear();
	}

	public void CheckForForcedBossLevel()
	{
		var disco = Discoveries.Instance.GetNewBossDiscovery();
		if(disco != null)
			ForceNextBossAreaFromSticker(new string[] { disco.id } );
	}

	private void ForceNextBossAreaFromSticker(string[] stickers)
	{
		// Picks the first boss area whose stickers include the discovery; boss areas without
		// NeedsStickers are skipped.
		for(int i = 0; i < bossAreas.Length; i++) {
			if(bossAreas[i] == null)
				continue;
			var needs = bossAreas[i].GetComponent<NeedsStickers>();
			if(needs == null) 
				continue;
			if(needs.ContainsStickers(stickers))
			{
				memento.currentBossIndex = i;
				break;
			}
		}
	}

    /// <summary>
    /// Returns the live instance that generation reads and changes.
    /// </summary>
    public Memento GetMemento() {
        return memento;
    }

    public FixedLevel[] GetFixedLevels() {
        return fixedLevels;
    }

    /// <summary>
    /// These return the static tuning values; StepsToBoss itself reads per-boss values from each
    /// boss area's Area component.
    /// </summary>
    public int GetStepsToBossInit() {
        return stepsToBossInit;
    }

    public int GetStepsToBossInc() {
        return stepsToBossInc;
    }

    public int GetStepsToBossCap() {
        return stepsToBossCap;
    }

    public float GetDistanceScale() {
        return distanceScale;
    }
    /// <summary>
    /// Set by UpdateStepsToBoss just before it adds the finished level's length.
    /// </summary>
    int previousStepsGiven;
    public int GetPreviousStepsGiven()
    {
        return previousStepsGiven;
    }
    /// <summary>
    /// Set in tiles when a level's queue is complete and read by EndLevel to advance the step
    /// counters.
    /// </summary>
    int levelLengthInTiles;
    public int GetLevelLength()
    {
        return levelLengthInTiles;
    }
}
