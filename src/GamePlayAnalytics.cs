/*
 * Turns game events into analytics calls. Awake subscribes handlers to EventDispatcher events and
 * OnDestroy removes the same set, while other code calls public methods such as PlayerKilled,
 * ItemPicked and the screen-stack calls directly. Per-run state builds up as avatars are taken:
 * Floyd counts, the order of Floyds controlled, picked items, shot records and the level name.
 * ScoreDone reports and resets that state when a level is won, and GameOver does so when a run is
 * lost. A stack of screen names mirrors UI navigation, and each change reports the new top screen
 * through EnterScreen.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using TaldeDex;

// This class is the gamedesign-side implementation of analytics events.
public class GamePlayAnalytics : Singleton<GamePlayAnalytics> {
	private Stack<string> screenStack;
	private IAnalytics analytics;
	/// <summary>
	/// Level number of the last LevelStarted event. It is 0 after a game over, so the next avatar
	/// in any level starts a new one.
	/// </summary>
	private int inlevel;
	/// <summary>
	/// Number of avatars taken control of in the current run, sent as the value of the Won and Lost
	/// summaries.
	/// </summary>
	private int floydsCount;
	/// <summary>
	/// Level name captured at level end or game over. The later Won and Lost events use it instead
	/// of the name built from replay metadata.
	/// </summary>
	private string levelName;

	/// <summary>
	/// Floyd type keys counted per run; their order fixes the order of entries in the
	/// BuildFloydsUsed string.
	/// </summary>
	private string[] floydTypes = {"base", "tank", "gunner", "flame", "shotgun", "bubbler"};
	/// <summary>
	/// Store timer names, read in this order by UpdateFloydsUnlock; each active timer yields a 1 in
	/// the unlock string.
	/// </summary>
	private string[] floydTimers = {"awake_base", "awake_bomber", "awake_gunner", "awake_flame", "awake_shotgun", "awake_bubbler"};
	private Dictionary<string, int> floydsUsed = new Dictionary<string, int>();
	private List<string> floydList = new List<string>();
	private Dictionary<string, int> itemsPicked = new Dictionary<string, int>();

	public struct ShotsRegistry
	{
		public string floyd;
		public int shots;
	}
	/// <summary>
	/// Shot records sent and cleared in ScoreDone. As struct values, two entries with equal floyd
	/// and shots compare equal and are kept once.
	/// </summary>
	public HashSet<ShotsRegistry> shots;

	protected override void Awake() {
		base.Awake();
		analytics = Services.GetInstance().GetAnalytics();
		screenStack = new Stack<string>();

		shots = new HashSet<ShotsRegistry>();

		EventDispatcher.onShowScoreDone += ScoreDone;
		EventDispatcher.onNewControlledAvatar += NewControlledAvatar;
		EventDispatcher.onGameOver += GameOver;
		// onRestart is also bound to Continue below, and handlers run in subscription order, so a
		// restart first reports the loss and then sets the screen to Continue.
		EventDispatcher.onRestart += GameOver;
		EventDispatcher.onWakeUpFloyd += WakeUpFloyd;

		EventDispatcher.onGameOverToMainMenu += MainMenu;
		EventDispatcher.onEndRewind += Continue;
		EventDispatcher.onRestart += Continue;
		EventDispatcher.onEndBallKilled += EndLevel;
		EventDispatcher.onStartReplay += GameLevel;
		EventDispatcher.onBossDie += BossKilled;
		EventDispatcher.onEveryPlayUsed += EveryPlayUsed;
		EventDispatcher.onAlbumScene += AlbumSceneLoaded;

	}

	void Start() {
		MainMenu();
		// Seeds every Floyd type with a zero count so BuildFloydsUsed finds each key.
		ResetUsedFloyds();
		floydList.Clear();

		// The unlock string waits until services report init ready, polling every 0.1 seconds.
		StartCoroutine(SetDefaultUnlockedFloyds());
	}

	System.Collections.IEnumerator SetDefaultUnlockedFloyds() {
		while (!Services.GetInstance().InitReady()) {
			yield return new WaitForSeconds(0.1f);
		}
		UpdateFloydsUnlock();
	}

	protected override void OnDestroy() {
		base.OnDestroy();

		EventDispatcher.onShowScoreDone -= ScoreDone;
		EventDispatcher.onNewControlledAvatar -= NewControlledAvatar;
		EventDispatcher.onGameOver -= GameOver;
		EventDispatcher.onRestart -= GameOver;
		EventDispatcher.onWakeUpFloyd -= WakeUpFloyd;

		EventDispatcher.onGameOverToMainMenu -= MainMenu;
		EventDispatcher.onEndRewind -= Continue;
		EventDispatcher.onRestart -= Continue;
		EventDispatcher.onEndBallKilled -= EndLevel;
		EventDispatcher.onStartReplay -= GameLevel;
		EventDispatcher.onBossDie -= BossKilled;
		EventDispatcher.onEveryPlayUsed -= EveryPlayUsed;
		EventDispatcher.onAlbumScene -= AlbumSceneLoaded;
	}

	private void MainMenu() {
		analytics.SendQualityEvent("screen_menu");
		ReplaceScreen("MainMenu");
	}

	private void AlbumSceneLoaded() {
		ReplaceScreen("Album");
		analytics.SendQualityEvent("open_album");
	}

	private void Continue() {
		ReplaceScreen("Continue");
	}

	private void EndLevel() {
		ReplaceScreen("LevelResult");
		// Stored for the Won events that ScoreDone sends after the score screen.
		levelName = GetLevelName();
		// Tutorial completion events use the fixed level number 1 to 3. A tutorial boss level also
		// reports zone 4, so both can fire for one level.
		if (LevelInfo.GetInstance().InTutorial()) {
			switch (LevelInfo.GetInstance().GetFixedLevelNumber()) {
				case 1:
					analytics.SendQualityEvent("completed_tutozone1");
					break;
				case 2:
					analytics.SendQualityEvent("completed_tutozone2");
					break;
				case 3:
					analytics.SendQualityEvent("completed_tutozone3");
					break;
			}
			if (LevelInfo.GetInstance().IsBossLevel()) {
				analytics.SendQualityEvent("completed_tutozone4");
			}
		}
	}

	private void GameLevel() {
		ReplaceScreen("GameLevel");
	}

	/// <summary>
	/// Joins count:type pairs in floydTypes order with spaces, e.g. one base take and two tank
	/// takes give "1:base 2:tank 0:gunner 0:flame 0:shotgun 0:bubbler".
	/// </summary>
	private string BuildFloydsUsed() {
		System.Text.StringBuilder usedFloydsList = new System.Text.StringBuilder();
		foreach (string type in floydTypes) {
			if (usedFloydsList.Length > 0) {
				usedFloydsList.Append(' ');
			}
			usedFloydsList.Append(floydsUsed[type].ToString());
			usedFloydsList.Append(':');
			usedFloydsList.Append(type);
		}
		return usedFloydsList.ToString();
	}

	private void UpdateFloydsUnlock() {
		System.Text.StringBuilder floyds = new System.Text.StringBuilder();
		for (int i = 0; i < floydTimers.Length; i++) {
			floyds.Append(Services.GetInstance().GetStore().GetTimer(floydTimers[i]).IsActive()? "1:" : "0:");
		}
		// Drops the trailing colon, so six timers with only the first active give "1:0:0:0:0:0".
		var featuresUnlocked = floyds.ToString(0, floyds.Length - 1);
		Services.GetInstance().GetGameMetrics().SetFeaturesUnlocked(featuresUnlocked);
	}

	/// <summary>
	/// Unknown types are logged and not counted, though NewControlledAvatar still lists them and
	/// sends the select event.
	/// </summary>
	private void CountUsedFloyd(string type) {
		if (!floydsUsed.ContainsKey(type)) {
			Log.w("GamePlayAnalytics: Floyd type {0} unkown!", type);
			return;
		}
		floydsUsed[type]++;
	}

	private void ResetUsedFloyds() {
		foreach (string type in floydTypes) {
			floydsUsed[type] = 0;
		}
		floydsCount = 0;
	}

	/// <summary>
	/// Builds a prefix plus a five-digit suffix: zone 7 gives "GameLevel00007" and a tutorial with
	/// fixed level 2 gives "TutorialLevel00002". A boss level overrides both with boss number minus
	/// one, so boss 3 gives "BossLevel00002" and boss 1 gives "BossLevelTuto".
	/// </summary>
	private string GetLevelName() {
		int zoneNumber = LevelInfo.GetInstance().GetZoneNumber();
		string zoneSuffix = String.Format("{0:D5}", zoneNumber);
		string levelPrefix = "GameLevel";
		if (LevelInfo.GetInstance().InTutorial()) {
			zoneNumber = LevelInfo.GetInstance().GetFixedLevelNumber();
			zoneSuffix = String.Format("{0:D5}", zoneNumber);
			levelPrefix = "TutorialLevel";
		}
		if (LevelInfo.GetInstance().IsBossLevel()) {
			zoneNumber = LevelInfo.GetInstance().GetBossNumber();
			zoneSuffix = String.Format("{0:D5}", zoneNumber - 1);
			levelPrefix = "BossLevel";
			if (zoneNumber == 1) {
				zoneSuffix = "Tuto";
			}
		}
		return String.Format("{0}{1}", levelPrefix, zoneSuffix);
	}

	/// <summary>
	/// Same naming rules as the parameterless overload, read from replay metadata instead of
	/// LevelInfo.
	/// </summary>
	private string GetLevelName(EveryplayManager.Metadata metadata) {
		int zoneNumber = metadata.zoneNumber;
		string zoneSuffix = String.Format("{0:D5}", zoneNumber);
		string levelPrefix = "GameLevel";
		if (metadata.tutorialLevel) {
			zoneNumber = metadata.fixedLevelNumber;
			zoneSuffix = String.Format("{0:D5}", zoneNumber);
			levelPrefix = "TutorialLevel";
		}
		if (metadata.bossLevel) {
			zoneNumber = metadata.bossNumber;
			zoneSuffix = String.Format("{0:D5}", zoneNumber - 1);
			levelPrefix = "BossLevel";
			if (zoneNumber == 1) {
				zoneSuffix = "Tuto";
			}
		}
		return String.Format("{0}{1}", levelPrefix, zoneSuffix);
	}

	private void ScoreDone(EveryplayManager.Metadata metadata) {
		// Name from the metadata for the LevelAchieved events; the Won events use the levelName
		// field set at level end.
		string levelName = GetLevelName(metadata);

		// This local builder shadows the floydList field. Each controlled type is followed by a
		// colon, e.g. "base:tank:".
		System.Text.StringBuilder floydList = new System.Text.StringBuilder();
		foreach (string type in this.floydList) {
			floydList.Append(type).Append(':');
		}

		analytics.LevelAchieved(metadata.level, metadata.score, metadata.tutorialLevel);
		analytics.SendEvent("LevelAchieved", String.Format("LA:{0}", levelName), floydList.ToString(), 0);
		analytics.SendEvent("Progress", "LevelAchievedName", levelName, metadata.score);
		analytics.SendEvent("Won", this.levelName, BuildFloydsUsed(), floydsCount);
		analytics.SendEvent("Won", "KillRate", this.levelName, metadata.accuracyPercentage);

		// After the summaries, flushes shot and item records and resets per-run counts so the next
		// run starts from zero.
		foreach (ShotsRegistry registry in shots) {
			analytics.SendEvent("Won", "ShotsFired", registry.floyd, registry.shots);
		}
		shots.Clear();

		foreach (KeyValuePair<string, int> kv in itemsPicked) {
			analytics.SendEvent("Won", "ItemsPicked", kv.Key, kv.Value);
		}
		itemsPicked.Clear();

		ResetUsedFloyds();
		this.floydList.Clear();
  	}

	private void NewControlledAvatar(Avatar avatar) {
		analytics.SendEvent("FloydSelect", "Select", avatar.FloydType);
		CountUsedFloyd(avatar.FloydType);
		floydList.Add(avatar.FloydType);

		// LevelStarted is sent only when the level number differs from the last one seen, so
		// repeated avatar takes in one level count once.
		int levelNbr = LevelInfo.GetInstance().GetLevelNbr();
		if (inlevel != levelNbr) {
			analytics.LevelStarted(levelNbr);
			analytics.SendEvent("LevelStarted", String.Format("LS:{0}", this.GetLevelName()), avatar.FloydType);
			analytics.SendEvent("Progress", "LevelStartedName", GetLevelName());
		}
		inlevel = levelNbr;
		floydsCount++;

		// Refreshes the unlock string in game metrics on every avatar take.
		UpdateFloydsUnlock();
	}

	private void GameOver() {
		levelName = GetLevelName();
		int levelNbr = LevelInfo.GetInstance().GetLevelNbr();
		int score = ScoreBag.GetInstance().Score;
		analytics.LevelFailed(levelNbr, score);
		analytics.SendEvent("Progress", "LevelFailedName", GetLevelName(), score);
		ReplaceScreen ("GameOver");
		analytics.SendEvent("Lost", levelName, BuildFloydsUsed(), floydsCount);
		analytics.SendEvent("Lost", "Score", this.levelName, score);
		// Clears the started level so the next avatar take, even in the same level, sends
		// LevelStarted again.
		inlevel = 0;
		ResetUsedFloyds();
		floydList.Clear();
	}

	private void WakeUpFloyd(AvatarSpawner.FloydKind kind, string currency) {
		int level = LevelInfo.GetInstance().GetLevelNbr();
		analytics.SendEvent("FloydWakeup", currency, kind.ToString(), level);
	}

	private void BossKilled(GameObject bossObject) {
		string suffix = string.Empty;
		if (LevelInfo.GetInstance().InTutorial()) {
			suffix = "Tuto";
		} else {
			// Boss number minus one in five digits, so boss 3 gives "Boss00002"; a tutorial gives
			// "BossTuto".
			suffix = String.Format("{0:D5}", LevelInfo.GetInstance().GetBossNumber() - 1);
		}
		string boss = String.Format("Boss{0}", suffix);
		// Requires an EntityInfo component on the boss object.
		analytics.SendEvent("Won", "BossKill:" + bossObject.GetComponent<EntityInfo>().GetID(), boss);
	}

	public void SeedUsed(string seed) {
		analytics.SendEvent("Seed", "Used", seed, 0);
	}

	public void PlayerKilled(GameObject killer, Floor floor) {
		string suffix = string.Empty;
		if (LevelInfo.GetInstance().InTutorial()) {
			suffix = "Tuto";
		} else {
			suffix = String.Format("{0:D5}", LevelInfo.GetInstance().GetBossNumber() - 1);
		}
		string enemy = string.Empty;
		// Everything from the first '(' is cut from the killer's name, so "Grunt(3)" becomes
		// "Grunt"; a null killer gives an empty name.
		if (killer != null && killer.name.IndexOf('(') < 0) { // See EntitySpawner.name property setter.
			enemy = killer.name;
		} else {
			enemy = killer != null ? killer.name.Substring(0, killer.name.IndexOf('(')) : string.Empty;
		}
		// floor must sit under an Area. Boss areas get the same suffix as bosses, e.g. "BossRoom"
		// plus "00002".
		string area = floor.GetComponentInParent<Area>().gameObject.name;
		if (area.Contains("Boss")) {
			area = area + suffix;
		}
		// With no killer, the failure is reported as "time" instead of an enemy, and no Enemy or
		// Area events are sent.
		if (killer != null) {
			analytics.SendEvent("Lost", "Enemy", enemy);
			analytics.SendEvent("Lost", "Area", area);
			analytics.SendEvent("LevelFailed", String.Format("LF:{0}", GetLevelName()), String.Format("enemy:{0}", enemy), ScoreBag.GetInstance().Score);
		} else {
			analytics.SendEvent("LevelFailed", String.Format("LF:{0}", GetLevelName()), String.Format("time"), ScoreBag.GetInstance().Score);
		}
	}

	public void PushScreen(string screen) {
		screenStack.Push(screen);
		analytics.EnterScreen(screen);
	}

	public void PopScreen() {
		// Keeps at least one screen, so popping the last entry is ignored.
		if (screenStack.Count < 2) {
			return;
		}
		screenStack.Pop();
		analytics.EnterScreen(screenStack.Peek());
	}

	public void ReplaceScreen(string screen) {
		// Drops all navigation history, leaving the given screen as the only entry.
		screenStack.Clear();
		screenStack.Push(screen);
		analytics.EnterScreen(screen);
	}

	public void SwapScreen(string screen) {
		// Replaces the top entry; ignored when the stack is empty.
		if (screenStack.Count < 1) {
			return;
		}
		screenStack.Pop();
		screenStack.Push(screen);
		analytics.EnterScreen(screen);
	}

	public void ItemPicked(GameObject obj) {
		// Strips Unity's "(Clone)" suffix so instances of one prefab share a counter; counts are
		// sent and cleared in ScoreDone.
		string itemName = obj.name.Replace("(Clone)", string.Empty);
		if (itemsPicked.ContainsKey(itemName)) {
			itemsPicked[itemName]++;
		} else {
			itemsPicked[itemName] = 1;
		}
	}

	private void EveryPlayUsed() {
		analytics.SendEvent("EveryPlay", "EveryPlayAccessed", String.Empty);
	}
}
