/*
 * Tracks statistics for the current game and keeps all-time records in a persisted Memento.
 * Handlers subscribed in OnEnable update the last-game counters. NewLevel and GameOver fold those
 * counters into the memento, and MainMenu clears them for the next game. The two Get...Stats
 * methods format either set as localized text. The memento is loaded in Start, and every method
 * that reads it expects that load to have happened.
 */
using System.Text;
using TaldeDex;
using UnityEngine;

public class GamePlayStats : Singleton<GamePlayStats>
{
	[System.Serializable]
	public class Memento
	{
		public int bestScore = 0;
		public int bestMaxCombo = 0;
		public int bestMaxMultiplier = 0;
		public int bestTotalKills = 0;
		public int totalBossesKilled = 0;
		public int maxZoneReached = 0;
	}
	private const string STATS_SEPARATOR = " /// ";
	/// <summary>
	/// A stored save with any other version is discarded and replaced by LoadMementoFromStorage.
	/// </summary>
	private const int SAVE_VERSION = 1;
	public const string SAVE_KEY = "GAMEPLAYSTATS";

	#region last game stats
	private int lastGameScore = 0;
	private int lastGameMaxCombo = 0;
	private int lastGameMaxMultiplier = 0;
	private int lastGameTotalKills = 0;
	private int lastGameCoinsCollected = 0;
	private int lastGameBossesKilled = 0;
	/// <summary>
	/// The part of lastGameBossesKilled already added to memento.totalBossesKilled, so repeated
	/// folds in one game add only new kills.
	/// </summary>
	private int lastGameBossesAddedToTotal = 0;
	private int lastGameZoneReached = 0;
	/// <summary>
	/// Summed from AvatarSpawner.lastAvatarSpawned at each new level, not a maximum.
	/// </summary>
	private int lastGameTotalRuns = 0;
	#endregion

	#region item memento stuff
	private Memento memento;

	/// <summary>
	/// Each entry is the value, a space, the localized label, then the separator, including after
	/// the last entry, e.g. "1200 &lt;score label&gt; /// 15 &lt;combo label&gt; /// ...".
	/// </summary>
	public string GetGameOverStats()
	{
		StringBuilder sb = new StringBuilder();
		TaldeDex.II18NSupport i18nSupport = TaldeDex.Services.GetInstance().GetI18NSupport();
		sb.Append(lastGameScore); sb.Append(' '); sb.Append(i18nSupport.LocalizeString("STATS_LASTGAME_SCORE")); sb.Append(STATS_SEPARATOR);
		sb.Append(lastGameMaxCombo); sb.Append(' '); sb.Append(i18nSupport.LocalizeString("STATS_LASTGAME_MAXCOMBO")); sb.Append(STATS_SEPARATOR);
		sb.Append(lastGameMaxMultiplier); sb.Append(' '); sb.Append(i18nSupport.LocalizeString("STATS_LASTGAME_MAXMULTIPLIER")); sb.Append(STATS_SEPARATOR);
		sb.Append(lastGameTotalKills); sb.Append(' '); sb.Append(i18nSupport.LocalizeString("STATS_LASTGAME_TOTALKILLS")); sb.Append(STATS_SEPARATOR);
		sb.Append(lastGameCoinsCollected); sb.Append(' '); sb.Append(i18nSupport.LocalizeString("STATS_LASTGAME_COINS")); sb.Append(STATS_SEPARATOR);
		sb.Append(lastGameBossesKilled); sb.Append(' '); sb.Append(i18nSupport.LocalizeString("STATS_LASTGAME_BOSSES")); sb.Append(STATS_SEPARATOR);
		sb.Append(lastGameZoneReached); sb.Append(' '); sb.Append(i18nSupport.LocalizeString("STATS_LASTGAME_ZONE")); sb.Append(STATS_SEPARATOR);
		sb.Append(lastGameTotalRuns); sb.Append(' '); sb.Append(i18nSupport.LocalizeString("STATS_LASTGAME_RUNS")); sb.Append(STATS_SEPARATOR);
		return sb.ToString();
	}

	/// <summary>
	/// Same layout as GetGameOverStats, but the values come from the persisted all-time memento.
	/// </summary>
	public string GetLeaderboardStats()
	{
		StringBuilder sb = new StringBuilder();
		TaldeDex.II18NSupport i18nSupport = TaldeDex.Services.GetInstance().GetI18NSupport();
		sb.Append(memento.bestScore); sb.Append(' '); sb.Append(i18nSupport.LocalizeString("STATS_ALLTIME_BESTSCORE")); sb.Append(STATS_SEPARATOR);
		sb.Append(memento.bestMaxCombo); sb.Append(' '); sb.Append(i18nSupport.LocalizeString("STATS_ALLTIME_BESTMAXCOMBO")); sb.Append(STATS_SEPARATOR);
		sb.Append(memento.bestMaxMultiplier); sb.Append(' '); sb.Append(i18nSupport.LocalizeString("STATS_ALLTIME_BESTMAXMULTI")); sb.Append(STATS_SEPARATOR);
		sb.Append(memento.bestTotalKills); sb.Append(' '); sb.Append(i18nSupport.LocalizeString("STATS_ALLTIME_BESTTOTALKILLS")); sb.Append(STATS_SEPARATOR);
		sb.Append(memento.totalBossesKilled); sb.Append(' '); sb.Append(i18nSupport.LocalizeString("STATS_ALLTIME_BOSSES")); sb.Append(STATS_SEPARATOR);
		sb.Append(memento.maxZoneReached); sb.Append(' '); sb.Append(i18nSupport.LocalizeString("STATS_ALLTIME_MAXZONE")); sb.Append(STATS_SEPARATOR);
		return sb.ToString();
	}

	public int AllTimeBestScore
	{
		get
		{
			return memento.bestScore;
		}
	}

	private void LoadMementoFromStorage()
	{
		TaldeDex.IPersistentStorage storage = TaldeDex.Services.GetInstance().GetPersistentStorage();
		if (storage.HasKey(SAVE_KEY) && storage.GetKeyVersion(SAVE_KEY) == SAVE_VERSION)
		{
			memento = storage.Load<Memento>(SAVE_KEY, false);
		}
		else
		{
			// previous save never present, create your own state
			memento = new Memento();
			storage.Register<Memento>(SAVE_KEY, memento, SAVE_VERSION, false);
		}
	}
	#endregion

	// Use this for initialization
	void Start()
	{
		LoadMementoFromStorage();
		// Counters start at zero so the first game's folds compare fresh values.
		ResetLastGameStats();
	}

	void OnEnable()
	{
		EventDispatcher.onGameOverToMainMenu += MainMenu;
		EventDispatcher.onNewLevel += NewLevel;
		EventDispatcher.onGameOver += GameOver;
		EventDispatcher.onEnemyKilled += EnemyKilled;
		EventDispatcher.onCoinGained += CoinGained;
		EventDispatcher.onBossDie += BossDie;
	}

	void OnDisable()
	{
		// Unsubscribes the same handlers, so a disabled instance receives no events.
		EventDispatcher.onGameOverToMainMenu -= MainMenu;
		EventDispatcher.onNewLevel -= NewLevel;
		EventDispatcher.onGameOver -= GameOver;
		EventDispatcher.onEnemyKilled -= EnemyKilled;
		EventDispatcher.onCoinGained -= CoinGained;
		EventDispatcher.onBossDie -= BossDie;
	}

	void ResetLastGameStats()
	{
		lastGameScore = 0;
		lastGameMaxCombo = 0;
		lastGameMaxMultiplier = 0;
		lastGameTotalKills = 0;
		lastGameCoinsCollected = 0;
		lastGameBossesKilled = 0;
		lastGameBossesAddedToTotal = 0;
		lastGameZoneReached = 0;
		lastGameTotalRuns = 0;
	}

	void MainMenu()
	{
		ResetLastGameStats();
	}

	/// <summary>
	/// The zone is captured before the fold, so UpdateAllTimeStats compares the final zone of the
	/// game.
	/// </summary>
	void GameOver()
	{
		UpdateOnGameOverStats();
		UpdateAllTimeStats();
	}

	void NewLevel()
	{
		UpdateOnNewLevelStats();
		UpdateAllTimeStats();
	}

	void UpdateOnNewLevelStats()
	{
		// in case we lose down the level
		// between levels
		int currentScore = Singleton<ScoreBag>.GetInstance().Score;
		// Stored as a running maximum, so a lower value read at a later level never reduces the
		// recorded one.
		if (currentScore > lastGameScore)
		{
			lastGameScore = currentScore;
		}
		int currentCombo = ComboBag.CurrentComboBag.GetMaxCombo();
		if (currentCombo > lastGameMaxCombo)
		{
			lastGameMaxCombo = currentCombo;
		}
		int currentMultiplier = MultiplierBag.CurrentMultiplierBag.GetMaxMultiplier();
		if (currentMultiplier > lastGameMaxMultiplier)
		{
			lastGameMaxMultiplier = currentMultiplier;
		}
		// Adds each level's value, so the total grows across levels instead of keeping the
		// largest.
		lastGameTotalRuns += AvatarSpawner.lastAvatarSpawned;
	}


	void UpdateOnGameOverStats()
	{
		// Set only here, so after a reset it stays zero during play and NewLevel folds leave
		// maxZoneReached unchanged.
		lastGameZoneReached = Singleton<LevelInfo>.GetInstance().GetLevelNbr();
	}

	void EnemyKilled(GameObject enemy)
	{
		lastGameTotalKills++;
	}

	/// <summary>
	/// Only the value is counted; the update flag is ignored.
	/// </summary>
	void CoinGained(int value, bool update)
	{
		lastGameCoinsCollected += value;
	}

	void BossDie(GameObject boss)
	{
		lastGameBossesKilled++;
	}

	/// <summary>
	/// Best-of fields keep the maximum, while bosses form a running total, so only the difference
	/// since the last fold is added. For example, 2 bosses at a level end adds 2, then 3 at game
	/// over adds 1.
	/// </summary>
	void UpdateAllTimeStats()
	{
		if (lastGameScore > memento.bestScore)
		{
			memento.bestScore = lastGameScore;
		}
		if (lastGameMaxCombo > memento.bestMaxCombo)
		{
			memento.bestMaxCombo = lastGameMaxCombo;
		}
		if (lastGameMaxMultiplier > memento.bestMaxMultiplier)
		{
			memento.bestMaxMultiplier = lastGameMaxMultiplier;
		}
		if (lastGameTotalKills > memento.bestTotalKills)
		{
			memento.bestTotalKills = lastGameTotalKills;
		}
		memento.totalBossesKilled += lastGameBossesKilled - lastGameBossesAddedToTotal;
		lastGameBossesAddedToTotal = lastGameBossesKilled;
		if (lastGameZoneReached > memento.maxZoneReached)
		{
			memento.maxZoneReached = lastGameZoneReached;
		}
	}
}
