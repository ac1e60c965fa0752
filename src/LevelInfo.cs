/*
 * Singleton that tracks the state of the level being built and played. It listens to
 * LevelGenerator for the start and end of generation and to AreaSpawner for each floor placed, and
 * keeps the level number, floors, boss and tutorial flags that other code queries.
 * StartLevelGeneration builds the level's RandomGenerator from the level number, optionally
 * replaced by a forced seed code or by a fixed-levels seed chain stored in game settings. It also
 * derives level type and subtype from the zone number, and computes distance and progress to the
 * boss from the generator's memento and the avatar's Z movement.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using TaldeDex;

public class LevelInfo : Singleton<LevelInfo>
{
    private const string LAST_FLOOR_ASSERT = "Asking GetLastFloor isn't valid during level generation";
    /// <summary>
    /// Version passed to every RandomGenerator built here, alongside the level number.
    /// </summary>
    private const int RANDOM_VERSION = 1;
    private const int TOTAL_LEVEL_TYPES = 6;
    public const int BOSS_LEVEL_TYPE = 6;
    public const int HELL_LEVEL_TYPE = 5;
    /// <summary>
    /// Number of consecutive zones that share one level type; CalculateLevelType divides by it and
    /// takes it as a modulo.
    /// </summary>
    public const int LEVEL_TYPE_DURATION = 3;
    public static class LevelType { public const int DIRTY_FLOOR = 0, METALLIC_LAB = 1, CHARHOLES = 2, ABANDONED_BLOCKS = 3, CORRUPT_INDUSTRIES = 4, HELL = HELL_LEVEL_TYPE, BOSS = BOSS_LEVEL_TYPE; }
    private const int REWARD_TO_ENDOFLEVEL_DISTANCE = 8;
    /// <summary>
    /// Game-settings key under which the root seed for fixed levels persists between sessions.
    /// </summary>
    private const string FORCED_LEVELS_SEED_KEY = "_ForcedLevelsSeed";

    [Serializable]
    public struct WorldConfig
    {
        public Sprite worldImage;
        public string worldName;
    }
    [SerializeField]
    private WorldConfig[] worldConfigurations;
    [GameDesignParam("LEVEL", Help = "Fixed levels enabled.")]
    public bool fixedLevelsActive = false;
    [GameDesignParam("LEVEL", Help = "Reset fixed level seed.")]
    public bool fixedLevelsReset = false;

    /// <summary>
    /// Replaced by a new generator at the start of each level generation, so it only holds the
    /// current level's stream.
    /// </summary>
    public RandomGenerator random
    {
        get;
        private set;
    }

    private LevelGenerator generator;
    private AreaSpawner spawner;
    private GameObject currentLevel;
    private Floor initialFloor;
    private Floor lastFloor;
    private List<Floor> floors;
    /// <summary>
    /// Number of the last generated level; GetLevelNbr adds one while generation is running.
    /// </summary>
    private int levelNbr;
    private int tutorialLevels;
    private bool bossLevel;
    private bool generatingLevel;
    /// <summary>
    /// One-shot seed code from ForceSeed, consumed and cleared by the next StartLevelGeneration.
    /// </summary>
    private string forcedSeed;

    private int levelTime;
    private bool winOnLose;
    private bool inTutorial;
    private bool bossSeen;
    private int zoneNumber;
    private int overallBossNumber;
    private int bossNumberByType;
    private int bossNumberInRun;
    private int difficulty;
    private int bossDifficulty;
    private bool moveTutorial;
    private int fixedLevelNumber;
    /// <summary>
    /// Avatar Z at the first ScaledDistanceToBoss call after a level is generated, used as the zero
    /// point for the player's progress.
    /// </summary>
    private float atStartPlayerPosZ;
    private bool getNewPlayerPosZ;
    /// <summary>
    /// Length in steps of all fixed levels except the last, minus TUTORIAL_OFFSET_LEVEL; computed
    /// once in Awake.
    /// </summary>
    private float tutorialLength;
    private const int TUTORIAL_OFFSET_LEVEL = 5;
    private int distanceOnDeath;
    private int levelType;
    private int levelSubType;
    /// <summary>
    /// Once a hell-type zone sets it, it stays true across levels until ResetState, so later
    /// non-boss levels keep the hell type.
    /// </summary>
    private bool inHell;
    private string bossName;
    private IGameTimer boss_timer;

    /// <summary>
    /// Requires LevelGenerator and AreaSpawner on the same GameObject; OnDestroy removes the same
    /// handlers.
    /// </summary>
    protected override void Awake()
    {
        base.Awake();

        generator = GetComponent<LevelGenerator>();
        spawner = GetComponent<AreaSpawner>();

        floors = new List<Floor>();

        spawner.onInitialFloor += SetInitialFloor;
        spawner.onLastFloor += SetLastFloor;
        spawner.onNewFloor += AddFloor;

        generator.onStartGeneration += StartLevelGeneration;
        generator.onStopGeneration += StopLevelGeneration;
        generator.onNewLevelObject += SetLevel;

        EventDispatcher.onPlayerEnteredBossArea += SetBossSeen;
        EventDispatcher.onPlayerDie += OnPlayerDie;

        // Tutorial length
        LevelGenerator.FixedLevel[] fixedLevels = generator.GetFixedLevels ();
        // Last fixed level is not part of the tutorial
        for (int i = 0; i < fixedLevels.Length - 1; i++) {
            for (int j = 0; j < fixedLevels[i].areas.Length; j++) {
                // Area height divided by 4 gives steps, the same scale ScaledDistanceToBoss
                // applies to the avatar's Z.
                tutorialLength += fixedLevels[i].areas[j].GetComponent<Area>().GetSize().y / 4f;
            }
        }
        tutorialLength -= TUTORIAL_OFFSET_LEVEL;
        bossName = "BOSS";
    }

    public float GetTutorialLength()
    {
        return tutorialLength;
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();

        spawner.onInitialFloor -= SetInitialFloor;
        spawner.onLastFloor -= SetLastFloor;
        spawner.onNewFloor -= AddFloor;

        generator.onStartGeneration -= StartLevelGeneration;
        generator.onStopGeneration -= StopLevelGeneration;
        generator.onNewLevelObject -= SetLevel;

        EventDispatcher.onPlayerEnteredBossArea -= SetBossSeen;
        EventDispatcher.onPlayerDie -= OnPlayerDie;
    }

    /// <summary>
    /// Full reset for a new run; unlike StartLevelGeneration, it also zeroes the level number and
    /// the tutorial count and clears the hell flag.
    /// </summary>
    public void ResetState()
    {
        generatingLevel = false;
        bossLevel = false;
        levelNbr = 0;
        inHell = false;
        tutorialLevels = 0;
        initialFloor = null;
        lastFloor = null;
        currentLevel = null;
        floors.Clear();
    }

    private void StartLevelGeneration()
    {
        // After a finished generation or ResetState, generatingLevel is still false here, so the
        // seed uses levelNbr without the added one.
        random = new RandomGenerator(RANDOM_VERSION, GetLevelNbr());

        // A forced seed code overrides the stream and also moves levelNbr to the random
        // generator's SeedLevel.
        if(forcedSeed != null)
        {
            random.SetSeedCode(forcedSeed);
            levelNbr = random.SeedLevel;
            forcedSeed = null;
        }

        // Usar eto si quieres resetar el seed que almacena los fixed levels
        if( fixedLevelsReset )
        {
            ResetFixedLevelsSeed();
        }

        // Runs after the forced-seed block, so it sees the levelNbr that block may have changed.
        if (fixedLevelsActive)
        {
            SetFixedLevels();
        }

        generatingLevel = true;

        initialFloor = null;
        lastFloor = null;
        currentLevel = null;
        bossSeen = false;
        floors.Clear();
    }

    private void StopLevelGeneration(int level, bool boss, bool tutorial, int levelTime, bool winOnLose, int zoneNumber, 
        int bossNumber, int bossNumberInRun, bool moveTutorial, int fixedLevelNumber)
    {
        levelNbr = level;
        bossLevel = boss;
        // The tutorial counter then counts each generated tutorial level since the last
        // ResetState.
        generatingLevel = false;
        if( tutorial )
            ++tutorialLevels;

        this.levelTime = levelTime;
        this.winOnLose = winOnLose;
        this.inTutorial = tutorial;
        this.zoneNumber = zoneNumber;
        this.bossNumberInRun = bossNumberInRun;
        this.moveTutorial = moveTutorial;
        this.fixedLevelNumber = fixedLevelNumber;
        // Makes the next ScaledDistanceToBoss call take a new Z baseline for this level.
        getNewPlayerPosZ = true;
    }

    private void SetInitialFloor(Floor floor)
    {
        initialFloor = floor;
    }

    private void SetLastFloor(Floor floor)
    {
        lastFloor = floor;
    }

    private void SetLevel(GameObject level)
    {
        currentLevel = level;
    }

    private void AddFloor(Floor floor)
    {
        floors.Add(floor);
    }

    public void SetBossNumber(int bossNumber)
    {
        this.overallBossNumber = bossNumber;
    }

    public void SetBossNumberByType(int bossNumber)
    {
        this.bossNumberByType = bossNumber;
    }
    
    public int GetBossNumberByType()
    {
        return this.bossNumberByType;
    }

    public void SetBossTimer(IGameTimer timer)
    {
        this.boss_timer = timer;
    }

    public IGameTimer GetBossTimer()
    {
        return this.boss_timer;
    }

    public void SetDifficulty(int newDifficulty)
    {
        this.difficulty = newDifficulty;
    }

    public void SetBossDifficulty(int newDifficulty)
    {
        this.bossDifficulty = newDifficulty;
    }

    public int GetDifficulty()
    {
        return this.difficulty;
    }

    public int GetBossDifficulty()
    {
        return this.bossDifficulty;
    }

    /// <summary>
    /// Draws GetLevelNbr()+1 values from a System.Random seeded with the stored root seed and
    /// forces the last one. For level 2 it uses the third draw, so the same root seed gives each
    /// level number the same seed every time.
    /// </summary>
    private void SetFixedLevels()
    {
        System.Random rand = new System.Random( GetFixedLevelsSeed() );
        int value = 0;
        for (int i=0; i<=GetLevelNbr(); i++)
            value = rand.Next();

        Log.d("Forcing seed {0} for level {1}", value, GetLevelNbr());
        random.ForceSeed( value );
    }

    private int GetFixedLevelsSeed()
    {
        IGameSettings gameSettings = Services.GetInstance().GetGameSettings();
        int fixedLevelSeed = gameSettings.GetInt( FORCED_LEVELS_SEED_KEY, 0 );

        // Zero is the default returned when the key is missing, so it means no seed is stored yet,
        // and a new one is generated and saved.
        if (fixedLevelSeed == 0)
            fixedLevelSeed = GenerateNewFixedLevelsSeed ();

        return fixedLevelSeed;
    }

    private int GenerateNewFixedLevelsSeed()
    {
        IGameSettings gameSettings = Services.GetInstance().GetGameSettings();

        // This will be the seed used to create all the level random seeds 
        int fixedLevelSeed = (int)DateTime.Now.Ticks;
        // Persisting the seed keeps fixed levels the same in later sessions until a reset.
        gameSettings.SetInt(FORCED_LEVELS_SEED_KEY, fixedLevelSeed);

        return fixedLevelSeed;
    }

    /// <summary>
    /// Clears fixedLevelsReset locally, so the next StartLevelGeneration does not generate yet
    /// another root seed.
    /// </summary>
    private void ResetFixedLevelsSeed()
    {
        Log.d("******* FIXED LEVEL RESET *******");
        GenerateNewFixedLevelsSeed ();
        fixedLevelsReset = false;
        Services.GetInstance().ResetGameDesignParam( "go_LevelGenerator_fixedLevelsReset" );
    }

    private void SetBossSeen(Area area)
    {
        bossSeen = true;
    }

    public Floor GetInitialFloor()
    {
        return initialFloor;
    }

    public Floor GetLastFloor()
    {
        return lastFloor;
    }

    public GameObject GetLevel()
    {
        return currentLevel;
    }

    public Floor GetPlayableFloor(Vector3 position)
    {
        Rect rect;
        Floor floor;
        GetPlayableFloorRect(position, out floor, out rect);
        return floor;
    }

    public Rect GetPlayableRect(Vector3 position)
    {
        Rect rect;
        Floor floor;
        GetPlayableFloorRect(position, out floor, out rect);
        return rect;
    }

    /// <summary>
    /// Searches floors in the order AreaSpawner reported them and returns the first whose playable
    /// rect contains the position. With no match, floor is null and rect is an empty Rect.
    /// </summary>
    public void GetPlayableFloorRect(Vector3 position, out Floor floor, out Rect rect)
    {
        // Maps world X and Z to the rect's x and y, ignoring height.
        Vector2 vPos = Vector2.right * position.x + Vector2.up * position.z;

        foreach (Floor it in floors)
        {
            floor = it;
            rect = floor.CalculatePlayableArea();
            if (rect.Contains(vPos))
            {
                return;
            }
        }

        floor = null;
        rect = new Rect();
    }

    /// <summary>
    /// Derived from the generator's memento, unlike InTutorial, which returns the flag stored by
    /// StopLevelGeneration.
    /// </summary>
    private bool IsInTutorial()
    {
        if (generator == null)
            return false;
        else
            return generator.GetMemento ().completedFixedLevels < generator.GetFixedLevels ().Length;
    }

    /// <summary>
    /// In the tutorial, progress is counted in fixed levels: with 4 fixed levels and 2 completed,
    /// from is 1/3 and to is 2/3. Otherwise it is the steps given before and the steps given now,
    /// each over StepsToBoss.
    /// </summary>
    public void ProgressToBoss(out float from, out float to)
    {
        if (IsInTutorial ()) {
            from = (float)(generator.GetMemento ().completedFixedLevels - 1) / (float)(generator.GetFixedLevels ().Length - 1);
            to = (float)(generator.GetMemento ().completedFixedLevels) / (float)(generator.GetFixedLevels ().Length - 1);
        } else {
            from = (float)generator.GetPreviousStepsGiven () / (float)generator.StepsToBoss ();
            to = (int)generator.GetMemento ().stepsGiven / (float)generator.StepsToBoss ();
        }
    }

    public LevelGenerator GetLevelGenerator()
    {
        return this.generator;
    }

    /// <summary>
    /// Returns the remaining distance to the boss multiplied by the generator's distance scale, or
    /// 0 when there is no memento.
    /// </summary>
    public int ScaledDistanceToBoss()
    {
        Avatar avatar = Avatar.GetInputControlledAvatar();
        float playerPosZ = 0;
        if( avatar != null )
        {
            // The baseline is taken lazily, so progress is measured from wherever the avatar is at
            // the first call after generation.
            if (getNewPlayerPosZ) {
                atStartPlayerPosZ = avatar.transform.position.z;
                getNewPlayerPosZ = false;
            }
            playerPosZ = (avatar.transform.position.z - atStartPlayerPosZ) / 4f;
        }

        LevelGenerator.Memento memento = generator.GetMemento();
        int dist = 0;

        if (memento != null)
        {
            // Outside the tutorial: StepsToBoss 50, stepsGiven 10 and 8 units moved in Z (2 steps)
            // give ceil(38) = 38, and a scale of 2 makes 76. The tutorial branch subtracts from
            // tutorialLength and rounds instead of taking the ceiling.
            if (IsInTutorial ())
                dist = (int)(Mathf.RoundToInt (tutorialLength - (generator.GetMemento ().stepsGivenTutorial + playerPosZ)) * generator.GetDistanceScale());
            else
                dist = (int)(Mathf.Ceil (generator.StepsToBoss () - ((int)generator.GetMemento ().stepsGiven + playerPosZ)) * generator.GetDistanceScale ());
        }

        return dist;
    }

    public int TotalScaledDistanceToBoss()
    {
        return (int)(generator.StepsToBoss() * generator.GetDistanceScale());
    }

    /// <summary>
    /// Adds one while a level is generating, so code run during generation sees the number of the
    /// level being built.
    /// </summary>
    public int GetLevelNbr()
    {
        return levelNbr + (generatingLevel ? 1 : 0);
    }

    public bool IsGeneratingLevel()
    {
        return generatingLevel;
    }

    public bool IsBossLevel()
    {
        return bossLevel;
    }

    public bool IsInHell()
    {
        return inHell;
    }

    public void ForceSeed(string seed)
    {
        forcedSeed = seed;
    }

    public bool IsWinOnLose()
    {
        return winOnLose;
    }

    public bool WasBossSeen()
    {
        return bossSeen;
    }

    public int GetLevelTime()
    {
        return levelTime;
    }

    public bool InTutorial()
    {
        return inTutorial;
    }

    /// <summary>
    /// During the tutorial the zone is the count of completed fixed levels plus one, in place of
    /// the stored zone number.
    /// </summary>
    public int GetZoneNumber()
    {
        if( IsInTutorial() )
            return generator.GetMemento().completedFixedLevels + 1;
        return zoneNumber;
    }

    public int GetBossNumber()
    {
        return overallBossNumber;
    }

    public int GetBossNumberInRun()
    {
        return bossNumberInRun;
    }

    public bool GetMoveTutorial()
    {
        return moveTutorial;
    }

    public int GetFixedLevelNumber()
    {
        return fixedLevelNumber;
    }

    /// <summary>
    /// Keeps a snapshot of the remaining distance at death, so it can be read later while the live
    /// distance keeps changing.
    /// </summary>
    private void OnPlayerDie()
    {
        distanceOnDeath = ScaledDistanceToBoss();
    }

    public int GetDistanceOnDeath()
    {
        return distanceOnDeath;
    }

    /// <summary>
    /// Zone 7 gives type (6/3)%6 = 2 and subtype 6%3 = 0; zone 16 gives type 5, the hell type, and
    /// sets inHell.
    /// </summary>
    public void CalculateLevelType(bool isBoss, int zoneNumber)
    {
        if (isBoss)
        {
            levelType = BOSS_LEVEL_TYPE;
            bossLevel = true;
            // A boss keeps the zone-based subtype here, but GetLevelSubType reports 0 while the
            // type is boss.
            levelSubType = (zoneNumber - 1) % LEVEL_TYPE_DURATION;
        }
        else
        {
            if (inHell)
            {
                // We are in Hell OR a ”long hell” (of more than LEVEL_TYPE_DURATION levels)
                levelType = HELL_LEVEL_TYPE;
                // Inside hell the subtype counts up by one for each non-boss level, starting from
                // the value set when hell began.
                ++levelSubType;
            }
            else
            {
                // We are not in Hell
                levelType = ((zoneNumber - 1) / LEVEL_TYPE_DURATION) % TOTAL_LEVEL_TYPES;
                levelSubType = (zoneNumber - 1) % LEVEL_TYPE_DURATION;

                //this is really important this will determine the first level of hell, and the first level of a level type sequence
                inHell = (levelType == HELL_LEVEL_TYPE);
            }
        }
    }

    public int GetLevelType()
    {
        return levelType;
    }

    public int GetLevelSubType()
    {
        if (levelType == BOSS_LEVEL_TYPE)
        {
            return 0;
        }

        return levelSubType;
    }

    public void SetBossName(string name)
    {
        this.bossName = name;
    }

    public string GetBossName()
    {
        return this.bossName;
    }

    /// <summary>
    /// The boss label is the localized boss name, "BOSS" unless SetBossName changed it; other
    /// levels use the "WORLD" key.
    /// </summary>
    public string GetLevelLabelName()
    {
        return Services.GetInstance().GetI18NSupport().LocalizeString( bossLevel ? Singleton<LevelInfo>.GetInstance().GetBossName() : "WORLD" );
    }

    /// <summary>
    /// Numbers are one-based: a boss shows its per-type boss number plus one, and other levels show
    /// their subtype plus one.
    /// </summary>
    public string GetLevelLabelNumber()
    {
        string number = string.Empty;
        int type = Singleton<LevelInfo>.GetInstance().GetLevelSubType() + 1;

        number = bossLevel ? (Singleton<LevelInfo>.GetInstance().GetBossNumberByType() + 1).ToString("0") : type.ToString();

        return number;
    }

    /// <summary>
    /// worldIdx must be a valid index into the serialized worldConfigurations array.
    /// </summary>
    public WorldConfig GetWorldConfig(int worldIdx)
    {
        return worldConfigurations [worldIdx];
    }
}
