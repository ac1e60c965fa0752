/*
 * Runs the end-of-level intermission screen. Start reads the finished level's stats, picks a rank
 * and attaches a progress bar, then ScoresFlow waits for OnShowScores. It counts up the time,
 * avatar and multiplier bonuses into totalScore, shows accuracy, turns the score into coins, plays
 * the rank animation and reports metadata. It then waits for a tap before jumping out and
 * returning to the pool. A tap or Fire1 press raises the shared speed factor that every counter
 * and wait multiplies by, so input fast-forwards the whole sequence.
 * ForceCompleteLastTutorialLevel repeats the reward and reporting steps with no UI.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using System.Collections;

public class EndLevelTransition : MonoBehaviour, IPointerClickHandler {

	/// <summary>
	/// GetRank returns the first entry in array order whose greaterOrEcuals is at or below the
	/// accuracy, so an earlier entry with a lower threshold hides every later one.
	/// </summary>
	[System.Serializable]
	public class Rank
	{
		public string rank;
		public int greaterOrEcuals;
		public Sprite sprite;
	}
	private const string COUNT_START_SFX_EVENT = "ui_score_count_start";
	private const string COUNT_END_SFX_EVENT = "ui_score_count_end";
	private const string MUSIC_INTERMISSION_EVENT = "music_intermission";
	private const string FLOYD_LANDING_SFX_EVENT = "floyd_landing";
	private const string ZERO = "0";
	/// <summary>
	/// Store timer key. In Start, boss_timer chooses between the boss-beaten widget and a progress
	/// bar, and in ScoresFlow its RemainingRounds decides the cooldown trigger.
	/// </summary>
	private const string BOSS_TIMER_ID_ROOT = "boss_stack";
	/// <summary>
	/// Both labels are localisation keys passed to LocalizeString, chosen by bossLevel.
	/// </summary>
	private const string CLEAR_TEXT_ZONE = "CLEAR";
	private const string CLEAR_TEXT_BOSS = "BEATEN"; 

	[SerializeField]
	private	Text zoneNumberUI;
	[SerializeField]
	private	Text zoneTextUI;
	[SerializeField]
	private	Text clearTextUI;
	[SerializeField]
	private	Text scoreTimeUI;
	[SerializeField]
	private	Text floydBonusUI;
	[SerializeField]
	private	Text maxMultiplierUI;
	[SerializeField]
	private GameObject bossParent;  
	[SerializeField]
	private	Text bossBonusUI;
	[SerializeField]
	private	Text accuracyUI;
	[SerializeField]
	private	Text finalScoreUI;
	[SerializeField]
	private Text rankCalificationUI;
	[SerializeField]
	private Image rankImageUI;
	[SerializeField]
	private GameObject progressBarParent;
	/// <summary>
	/// Applied only on boss levels; otherwise bossLabelUI is left as it is.
	/// </summary>
	[SerializeField]
	private bool showBossLabelUI;
	[SerializeField]
	private	GameObject bossLabelUI;
	[SerializeField]
	private	Text bossNumberUI;
	[SerializeField] 
	private Animator touchTutorialAnimator;
	[SerializeField]
	private	Text coinsUI;
	[SerializeField]
	private GameObject everyplayButtons;
	[SerializeField]
	private GameObject worldsButton;
	[SerializeField]
	private Rank[] ranks;
	[SerializeField]
	private WorldLabel worldLabel;
	/// <summary>
	/// Divisor in BonusCoinsWon; the division is done in float and rounded up.
	/// </summary>
	[TaldeDex.GameDesignParam("GAME", "", Help="The score will be divided by this factor to give coins to the player.")]
	private static float coinsBonusFactor = 1300f;
	[TaldeDex.GameDesignParam("GAME", "", Help="Zone number will be multiplied by this factor to give coins to the player.")]
	private static int coinsPerZone = 200;

	/// <summary>
	/// Runs once before the type is first used, passing it to RemoteGameDesign.ProcessStaticParams
	/// ahead of any coin calculation that reads the GameDesignParam statics.
	/// </summary>
	static EndLevelTransition()
	{
		TaldeDex.RemoteGameDesign.ProcessStaticParams(typeof(EndLevelTransition));
	}

	/// <summary>
	/// Values captured by GetValues when Start runs; ScoresFlow and SendMetadata use this captured
	/// copy, not live values.
	/// </summary>
	private int level;
	private int timeLeft;
	private int floydsLeft;
	private int maxMultiplier;
	private bool bossLevel;
	private int accuracyPercentage;
	private EndLevelDummy dummyAvatar;
	private DeathTimer deathTimer;
	private AvatarSpawner avatarSpawner;

	private int zoneNumber;
	private int fixedLevelNumber;
	private int bossNumber;
	private bool tutorialLevel;

	/// <summary>
	/// Trigger sent to TutorialManager when the boss timer has no rounds left.
	/// </summary>
	private int bossInCoolDown = Animator.StringToHash("BossInCooldown");

	/// <summary>
	/// Number of count-up coroutines still running. ScoreItemFlow and AccuracyFlow raise it on
	/// entry and lower it when done, and ScoresFlow waits for zero before computing coins.
	/// </summary>
	private int scoresLeft;
	/// <summary>
	/// Set only after scoreReady, so earlier taps only speed things up and cannot skip the final
	/// wait.
	/// </summary>
	private bool touched;
	private bool scoreReady;
	/// <summary>
	/// Set by GenerateLevel; while LevelInfo reports generation in progress, Update ignores input.
	/// </summary>
	private bool generateLevelOrderSent;

	/// <summary>
	/// Points per unit, e.g. 12 seconds left times 1000 gives 12000 points.
	/// </summary>
	[SerializeField]
	private int bonusTime=1000;
	[SerializeField]
	private int bonusFloyd=1000;
	[SerializeField]
	private int bonusMultiplier=100;

	/// <summary>
	/// flowDelay is the pause before each counter and flowDuration the counting time at speed 1;
	/// the accuracy counter uses half of flowDuration.
	/// </summary>
	[SerializeField]
	private float flowDelay=2;
	[SerializeField]
	private float flowDuration=3;
	[SerializeField]
	private float barDelay=1f;
	/// <summary>
	/// Seconds after scoreReady before the touch hint may show; measured with plain deltaTime, so
	/// speed does not shorten it.
	/// </summary>
	[SerializeField]
	private float tutorialWaitTime=1;

	/// <summary>
	/// Running bonus total built only by AddScore; it is read back through int casts.
	/// </summary>
	private TaldeDex.ProtectedInt totalScore;

	private Animator animator;
	private static int inHash = Animator.StringToHash("In");
	private static int outHash = Animator.StringToHash("Out");
	private static int rankHash = Animator.StringToHash("showRank");
	private static int bossOverlayHash = Animator.StringToHash("BossOverlay");
	private static int bossReachedHash = Animator.StringToHash("BossReached");
	private static int levelTransitionReadyHash = Animator.StringToHash("LevelTransitionReady");
	private static int bossLevelTransitionReadyHash = Animator.StringToHash("BossLevelTransitionReady");
	private static int moveForwardHash = Animator.StringToHash("MoveForward");
	/// <summary>
	/// An S match is lowered to A when less than 5 time is left or more than 5 avatars were
	/// spawned.
	/// </summary>
	private float MAX_TIME_LEFT_TO_SPECIAL_RANK = 5;
	private int MAX_FLOYDS_USED_TO_SPECIAL_RANK = 5;
	private const string RANK_SPECIAL = "S";
	private const string RANK_A = "A";
	private const string NUMBERS_FORMAT = "0";

	private void GetValues()
	{
		LevelInfo levelInfo = Singleton<LevelInfo>.GetInstance ();

		bossLevel = levelInfo.IsBossLevel ();
		// Boss levels use the boss number by type plus one, and tutorial zones use the zone minus
		// one, so tutorial zone 3 gives level 2.
		level = bossLevel ? levelInfo.GetBossNumberByType () + 1 : levelInfo.InTutorial () ? levelInfo.GetZoneNumber () - 1 : levelInfo.GetZoneNumber ();
		timeLeft = deathTimer.GetTimeLeft();
		// For example, 10 total avatars with lastAvatarSpawned at 3 gives 7 left.
		floydsLeft = avatarSpawner.GetTotalAvatars() - AvatarSpawner.lastAvatarSpawned;
		maxMultiplier = MultiplierBag.CurrentMultiplierBag.GetMaxMultiplier();
		// The ratio times 100 is truncated, so 0.876 becomes 87.
		accuracyPercentage = (int)(FindObjectOfType<MobsCounter>().GetKillRatio()*100);
		zoneNumber = levelInfo.GetZoneNumber ();
		fixedLevelNumber = levelInfo.GetFixedLevelNumber ();
		bossNumber = levelInfo.GetBossNumber ();
		tutorialLevel = levelInfo.InTutorial ();
		worldLabel.ConfigureWorldLabel (Singleton<LevelInfo>.GetInstance().GetLevelType(),bossLevel,tutorialLevel);
	}

	private void Awake()
	{
		// Awake runs before Start, so the singletons cached here are ready when GetValues reads
		// them.
		animator = GetComponent<Animator>();
		deathTimer = Singleton<DeathTimer>.GetInstance();
		avatarSpawner = Singleton<AvatarSpawner>.GetInstance();
		totalScore = new TaldeDex.ProtectedInt(0);
		// Labels are blanked and the buttons hidden so nothing shows before the counters and
		// ScoresFlow fill them in.
		zoneNumberUI.text = string.Empty;
		scoreTimeUI.text = string.Empty;
		floydBonusUI.text = string.Empty;
		maxMultiplierUI.text = string.Empty;
		bossBonusUI.text = "";
		coinsUI.text = ZERO;

		accuracyUI.text = string.Empty;
		everyplayButtons.SetActive(false);
		worldsButton.SetActive(false);
	}

	private void Start()
	{
		GetValues ();
		var levelInfo = Singleton<LevelInfo>.GetInstance();
		// Resets speed and the stage flags so a reused pooled instance starts slow and untouched.
		speed = 1;
		scoresLeft = 0;
		touched = false;
		scoreReady = false;
		generateLevelOrderSent = false;

		boss_timer = TaldeDex.Services.GetInstance().GetStore().GetTimer(BOSS_TIMER_ID_ROOT);

		bossParent.SetActive (false);

		// A boss level whose timer still has rounds shows the beaten widget instead of a bar, and
		// neither boss branch hooks OnBossReached.
		if (bossLevel)
		{
			bossLabelUI.SetActive(showBossLabelUI);
			if (boss_timer.HaveRounds()) {
				GameObject uiobj = Singleton<UIWidgetMaker>.GetInstance().MakeBossBeated();
				uiobj.transform.SetParent(progressBarParent.transform,false);
			} else {
				GameObject uiobj = Singleton<UIWidgetMaker>.GetInstance().MakeProgressBar(ProgressBarToBoss.UpdateMode.LevelTransition);
				uiobj.transform.SetParent(progressBarParent.transform,false);
			}

		}
		else
		{
			// Only the non-boss bar gets the OnBossReached callback. progressBarToBoss itself is
			// found later by StartProgressToBossUpdate.
			GameObject p = Singleton<UIWidgetMaker>.GetInstance ().MakeProgressBar (ProgressBarToBoss.UpdateMode.LevelTransition);
			p.transform.SetParent (progressBarParent.transform, false);
			p.GetComponent<ProgressBarToBoss>().onBossReached = OnBossReached; 
		}
			
		// Rank calification.
		EndLevelTransition.Rank rank = GetRank(accuracyPercentage, AvatarSpawner.lastAvatarSpawned, timeLeft);
		string formula = string.Empty;
		formula = rank.rank;
		if (rankImageUI) {
			rankImageUI.sprite = rank.sprite;
			rankImageUI.SetNativeSize ();
		}
		EventDispatcher.LevelQualified(rank.rank);
		TaldeDex.Services.GetInstance().GetStore().OnZoneEnded(false);
		zoneTextUI.text = levelInfo.GetLevelLabelName();
		bossNumberUI.text = levelInfo.GetLevelLabelNumber();
		zoneNumberUI.text = levelInfo.GetLevelLabelNumber();
		clearTextUI.text = TaldeDex.Services.GetInstance().GetI18NSupport().LocalizeString(bossLevel ? CLEAR_TEXT_BOSS : CLEAR_TEXT_ZONE);
		if (rankCalificationUI){
			rankCalificationUI.text = formula;
		}
		// The In animation plays while ScoresFlow already runs but stays parked until OnShowScores
		// is called.
		animator.Play(inHash);
		StartCoroutine(ScoresFlow());
		everyplayButtons.SetActive(false);
	}

	// Called by the progress bar when the boss is reached.
	private void OnBossReached(){
		// The "0" format prints the boss number as a plain integer.
		bossNumberUI.text = Singleton<LevelInfo>.GetInstance().GetBossNumber().ToString(ZERO);
		animator.SetTrigger(bossReachedHash);
	}

	/// <summary>
	/// Returns the first Rank in "ranks" whose threshold the accuracy reaches.
	/// A special rank falls back to rank A when too little time is left or too many avatars were used.
	/// </summary>
	/// <returns>The rank.</returns>
	/// <param name="accuracy">Accuracy percentage.</param>
	/// <param name="avatarSpawned">Avatars spawned.</param>
	/// <param name="timeLeft">Time left.</param>
	private EndLevelTransition.Rank GetRank(int accuracy, int avatarSpawned, float timeLeft)
	{
		EndLevelTransition.Rank theResult = null;
		var ranks = this.ranks;
		for (int i = 0; i < ranks.Length; i++)
		{
			if (accuracy >= ranks[i].greaterOrEcuals)
			{
				theResult = ranks[i];
				break;
			}
		}

		// With ranks S at 95, A at 80 and B at 0, accuracy 97 with 3 time left first matches S and
		// then drops to A.
		if (theResult.rank == RANK_SPECIAL)
		{
			if (timeLeft < MAX_TIME_LEFT_TO_SPECIAL_RANK || avatarSpawned > MAX_FLOYDS_USED_TO_SPECIAL_RANK)
			{
				for (int i = 0; i < ranks.Length; i++)
				{
					if (ranks[i].rank == RANK_A)
					{
						theResult = ranks[i];
						break;
					}
				}
			}
		}

		return theResult;
	}

	private void Update()
	{
		if (generateLevelOrderSent)
		{
			if (Singleton<LevelInfo>.GetInstance().IsGeneratingLevel())
			{
				return;
			}
		}

		// Fire1 and OnPointerClick share this path: speed jumps to 50 for every running counter
		// and wait, and the bar switches to fast mode.
		if (Input.GetButtonDown("Fire1"))
		{
			speed = TOUCHED_SCORE_SPEED;
			if (progressBarToBoss != null) {
				progressBarToBoss.SetSpeed(true);
			}
			if (scoreReady == true)
				touched = true;
		}
	}

	public void OnPointerClick(PointerEventData eventData)
	{
		speed = TOUCHED_SCORE_SPEED;
		if (progressBarToBoss != null) {
			progressBarToBoss.SetSpeed(true);
		}
		if (scoreReady == true)
			touched = true;
	}

	private void OnDestroy()
	{
		everyplayButtons.SetActive(false);
		worldsButton.SetActive(false);
	}

	/// <summary>
	/// Releases the first wait in ScoresFlow; no counting starts until this is called.
	/// </summary>
	public void OnShowScores()
	{
		showScores = true;
	}

	/// <summary>
	/// Releases the wait that follows the rank animation in ScoresFlow.
	/// </summary>
	public void OnRankAnimationReady()
	{
		rankAnimationReady = true;
	}

	/// <summary>
	/// Static so ForceCompleteLastTutorialLevel can reuse it. ShowScoreDone always fires,
	/// bossNumber is only filled on boss levels, and RecordStop runs only with a manager instance
	/// on HD quality.
	/// </summary>
	private static void SendMetadata(int level, int floydsLeft, int timeLeft, bool bossLevel, int score, int accuracyPercentage, int fixedLevelNumber, int bossNumber, int zoneNumber, bool tutorialLevel)
	{
		EveryplayManager.Metadata metadata = new EveryplayManager.Metadata();
		metadata.level = level;
		metadata.avatarNbr = floydsLeft;
		metadata.remainingTime = timeLeft;
		metadata.bossLevel = bossLevel;
		metadata.score = score;
		metadata.accuracyPercentage = accuracyPercentage;
		metadata.fixedLevelNumber = fixedLevelNumber;
		if (bossLevel)
		{
			metadata.bossNumber = bossNumber;
		}
		metadata.zoneNumber = zoneNumber;
		metadata.tutorialLevel = tutorialLevel;
		EventDispatcher.ShowScoreDone(metadata);
		var everymanager = Singleton<EveryplayManager>.GetInstance();
		if (null != everymanager)
		{
			if (QualitySelector.IsHD())
			{
				everymanager.RecordStop(metadata);
			}
		}
	}

	/// <summary>
	/// Coins are ceil(score / coinsBonusFactor) plus zone times coinsPerZone, doubled by the
	/// booster. For example, 20000 points in zone 3 gives 16 + 600 = 616, or 1232 when doubled.
	/// </summary>
	private TaldeDex.ProtectedInt BonusCoinsWon()
	{
		TaldeDex.ProtectedInt coinsWon = (TaldeDex.ProtectedInt)Mathf.CeilToInt ((int)totalScore / coinsBonusFactor);

		LevelInfo levelInfo = Singleton<LevelInfo>.GetInstance();
		coinsWon = (TaldeDex.ProtectedInt)((int)coinsWon + (levelInfo.GetZoneNumber () * coinsPerZone));
		if (GamePlayBoosters.IsDoubleCoinsActive())
		{
			coinsWon = (TaldeDex.ProtectedInt)((int)coinsWon * 2);
		}
		return coinsWon;
	}

	#region Tweakable vars
	/// <summary>
	/// Multiplier shared by ScoreItemFlow, AccuracyFlow and Wait. It only goes back to 1 in Start,
	/// so one tap speeds up the rest of the flow.
	/// </summary>
	private float speed=1;
	private const float TOUCHED_SCORE_SPEED = 50;
	#endregion

	private bool showScores;
	private bool rankAnimationReady;
	private IEnumerator ScoresFlow()
	{
		showScores = false;
		while (!showScores)
		{
			yield return null;
		}

		// Each item is yielded, so the three counters run one after another and each adds its
		// points to totalScore.
		yield return StartCoroutine(ScoreItemFlow(timeLeft, this.bonusTime, this.flowDuration, this.flowDelay, scoreTimeUI));
		yield return StartCoroutine(ScoreItemFlow(floydsLeft, this.bonusFloyd, this.flowDuration, this.flowDelay, floydBonusUI));

		yield return StartCoroutine(ScoreItemFlow(maxMultiplier, this.bonusMultiplier, this.flowDuration, this.flowDelay, maxMultiplierUI));

		// Accuracy is shown only; AccuracyFlow never calls AddScore.
		yield return StartCoroutine(AccuracyFlow(accuracyPercentage, flowDuration/2, flowDelay, accuracyUI));

		while (scoresLeft != 0)
		{
			yield return null;
		}

		// Coins come from totalScore, the counted bonuses, and are added to the store before the
		// rank animation plays.
		TaldeDex.ProtectedInt coinsWonOnLevel = BonusCoinsWon();
		TaldeDex.Log.d("Bonus score {0}, bonus coins won {1}", totalScore, coinsWonOnLevel);
		coinsUI.text = string.Format("+ {0}", coinsWonOnLevel.Get ());
		TaldeDex.Services.GetInstance().GetStore().AddVC("coins", (int)coinsWonOnLevel, "intermission");
		EventDispatcher.CurrencyBought();

		yield return StartCoroutine(Wait(0.5f));

		// Cleared before playing the rank so an earlier OnRankAnimationReady call cannot skip the
		// wait.
		rankAnimationReady = false;
		animator.Play(rankHash);

		worldsButton.SetActive(true);
		while (!rankAnimationReady)
		{
			yield return null;
		}

		WwiseEventManager.SendMusicEvent(MUSIC_INTERMISSION_EVENT);

		if (QualitySelector.IsHD())
		{
			everyplayButtons.SetActive(true);
		}


		// Reports ScoreBag's score, not the local totalScore.
		SendMetadata(level, floydsLeft, timeLeft, bossLevel,
			Singleton<ScoreBag>.GetInstance().Score, accuracyPercentage,
			fixedLevelNumber, bossNumber, zoneNumber, tutorialLevel);

		// Waits for the bar only on non-boss levels, and only if StartProgressToBossUpdate found
		// one; otherwise it goes on at once.
		if (progressBarToBoss != null && !bossLevel) {
			while (!progressBarToBoss.IsDone()) {
				yield return null;
			}
		}

		// The tutorial triggers are sent only after the boss overlay layer has left its state.
		yield return StartCoroutine(WaitForBossOverlay());
		Singleton<TutorialManager>.GetInstance().SetTrigger(levelTransitionReadyHash);
		if(bossLevel)
		{
			Singleton<TutorialManager>.GetInstance().SetTrigger(bossLevelTransitionReadyHash);
		}
		if (boss_timer.RemainingRounds() <= 0) {
			Singleton<TutorialManager>.GetInstance().SetTrigger(bossInCoolDown);
		}
		// From here, taps set touched and end the loop below.
		scoreReady = true;

		float readyTime = 0f;

		// After tutorialWaitTime, the MoveForward hint is set true only when the stored AB_Version
		// is above 1; otherwise it stays false.
		bool version2orMore = TaldeDex.Services.GetInstance().GetPersistentStorage().Load<TaldeDex.Internal.AB_Version>("AB_TESTING_VERSION", false).version > 1;
		while (!touched) {
			if (readyTime < tutorialWaitTime) {
				readyTime += Time.deltaTime;
			} else {
				touchTutorialAnimator.SetBool(moveForwardHash,version2orMore);
			}
			yield return null;
		}
		touchTutorialAnimator.SetBool(moveForwardHash,false);

		// The intermission ad is asked for only after the MainTutoCompleted checkpoint and past
		// level 2.
		if (Singleton<TutorialManager>.GetInstance().WasItReachedCheckpoint("MainTutoCompleted") && Singleton<LevelInfo>.GetInstance().GetLevelNbr() > 2)
		{
			var ad = TaldeDex.Services.GetInstance().GetAdNetwork().RequestAd("intermission");
			if (ad.WillShow())
			{
				ad.Show();
			}
		}
		everyplayButtons.SetActive(false);
		animator.Play(outHash);
		// The one-frame yield lets the animator enter Out before its state length is read for the
		// final wait.
		yield return null;
		FindObjectOfType<EndLevelDummy>().FinalJump();
		WwiseEventManager.SendMusicEvent(FLOYD_LANDING_SFX_EVENT);
		yield return new WaitForSeconds(animator.GetCurrentAnimatorStateInfo(0).length);
		// The screen is returned through Pool.Destroy, which is why Start resets its state.
		Pool.Destroy(gameObject);
	}

	/// <summary>
	/// a is the unit count and b the points per unit. The counter climbs at a / dur per second
	/// times speed, clamped to a, and only the change in floor(counter) * b since the last frame is
	/// added. For a = 12, b = 1000, dur = 3 that is 4 units per second, and a 0.5 s frame adds
	/// 2000. When a is 0 or less the loop never runs and nothing is added.
	/// </summary>
	private IEnumerator ScoreItemFlow(int a, int b, float dur, float delay, Text text)
	{
		scoresLeft++;
		text.text = string.Format(scoreItemFormat, 0, b);
		yield return StartCoroutine(Wait(delay));
		WwiseEventManager.SendSFXEvent(COUNT_START_SFX_EVENT, gameObject);

		var tempScore = new TaldeDex.ProtectedInt(0);
		float counter = 0;
		while (counter < a)
		{
			counter = Mathf.Clamp(counter + Time.deltaTime * (a / dur) * speed, 0, a);
			var ts = Mathf.FloorToInt(counter)*b;
			text.text = string.Format(scoreItemFormat, Mathf.FloorToInt(counter), b);
			AddScore(ts-(int)tempScore);
			tempScore = (TaldeDex.ProtectedInt)ts;
			yield return null;
		}
		scoresLeft--;
		WwiseEventManager.SendSFXEvent(COUNT_END_SFX_EVENT, gameObject);
	}

	private const string zeroPercent = "0%";
	private const string percentFormat = "{0}%"; 
	private IEnumerator AccuracyFlow(int a, float dur, float delay, Text text)
	{
		text.text = zeroPercent;
		scoresLeft++;
		yield return StartCoroutine(Wait(delay));
		WwiseEventManager.SendSFXEvent(COUNT_START_SFX_EVENT, gameObject);
		float t = 0;
		while (t < dur)
		{
			// Rounding down can stop short of a, so the exact value is written after the loop.
			var ts = Mathf.FloorToInt(Mathf.Lerp(0, a, t / dur));
			text.text = string.Format(percentFormat, ts);
			yield return null;
			t += Time.deltaTime * speed;
		}
		text.text = string.Format(percentFormat, a);
		scoresLeft--;
		WwiseEventManager.SendSFXEvent(COUNT_END_SFX_EVENT, gameObject);
	}

	/// <summary>
	/// Time is scaled by speed, so at speed 50 a 2 s wait ends in about 0.04 s. A time of 0 or less
	/// returns without yielding.
	/// </summary>
	private IEnumerator Wait(float time)
	{
		float timer = 0;

		while (timer < time)
		{
			timer += Time.deltaTime * speed;
			yield return null;
		}
	}

	private IEnumerator WaitForBossOverlay()
	{
		// this is a bug in the animator. layers cannot see events that happen in the first frame.
		yield return null;
		// Layer 1 is polled until it leaves the BossOverlay state.
		while (animator.GetCurrentAnimatorStateInfo(1).shortNameHash == bossOverlayHash)
		{
			yield return null;
		}
	}

	// this gets declared here to not allocate garbage
	private const string scoreItemFormat = "{0} x {1}";

	/// <summary>
	/// Zero deltas are skipped. Each other delta updates the label and fires ScoreGained, so
	/// listeners get many small per-frame amounts rather than one total.
	/// </summary>
	private void AddScore(int score)
	{
		if (score == 0) {
			return;
		}
		totalScore = (TaldeDex.ProtectedInt)((int)totalScore + score);
		finalScoreUI.text = totalScore.Get ().ToString();
		EventDispatcher.ScoreGained(score);
	}

	/// <summary>
	/// Fires NewLevel and makes Update ignore input while LevelInfo reports generation in progress.
	/// </summary>
	public void GenerateLevel()
	{
		EventDispatcher.NewLevel();
		generateLevelOrderSent = true;
	}

	private ProgressBarToBoss progressBarToBoss;
	private TaldeDex.IGameTimer boss_timer;

	/// <summary>
	/// Fast mode is passed on if the player has already tapped, so a bar created late matches the
	/// sped-up counters.
	/// </summary>
	public void StartProgressToBossUpdate()
	{
		progressBarToBoss = GetComponentInChildren<ProgressBarToBoss> ();
		if (progressBarToBoss != null) {
			progressBarToBoss.SetSpeed(speed == TOUCHED_SCORE_SPEED);
			progressBarToBoss.BarStartUpdate(barDelay);
		}
	}

	// Forces completion of the last tutorial level.
	public static void ForceCompleteLastTutorialLevel()
	{
		// Firing EndBallKilled lets mission checkers count this as a finished zone.
		EventDispatcher.EndBallKilled();

		LevelInfo levelInfo = Singleton<LevelInfo>.GetInstance();

		bool bossLevel = levelInfo.IsBossLevel();
		int level = bossLevel ? levelInfo.GetBossNumberByType() + 1 : levelInfo.InTutorial() ? levelInfo.GetZoneNumber() - 1 : levelInfo.GetZoneNumber();
		int timeLeft = Singleton<DeathTimer>.GetInstance().GetTimeLeft();
		int floydsLeft = Singleton<AvatarSpawner>.GetInstance().GetTotalAvatars() - AvatarSpawner.lastAvatarSpawned;
		int accuracyPercentage = (int)(FindObjectOfType<MobsCounter>().GetKillRatio()*100);
		int zoneNumber = levelInfo.GetZoneNumber ();
		int fixedLevelNumber = levelInfo.GetFixedLevelNumber ();
		int bossNumber = levelInfo.GetBossNumber ();
		bool tutorialLevel = levelInfo.InTutorial ();

		// Add the bonus scored just before going to zone 1
		string rankS = RANK_SPECIAL;
		TaldeDex.ProtectedInt bonusFinalScore = new TaldeDex.ProtectedInt(1000);
		TaldeDex.ProtectedInt coinsWon = new TaldeDex.ProtectedInt(1000);
		EventDispatcher.ScoreGained((int)bonusFinalScore);
		EventDispatcher.LevelQualified(rankS);
		TaldeDex.Services.GetInstance().GetStore().OnZoneEnded(false);
		TaldeDex.Services.GetInstance().GetStore().AddVC("coins", (int)coinsWon, "intermission");
		EventDispatcher.CurrencyBought();

		SendMetadata(level, floydsLeft, timeLeft, bossLevel,
			Singleton<ScoreBag>.GetInstance().Score, accuracyPercentage,
			fixedLevelNumber, bossNumber, zoneNumber, tutorialLevel);


		// Goes straight to the next level without the touch wait.
		EventDispatcher.NewLevel();

	}

	public void WorldProgressionButton()
	{
		// Opens the world progression screen with its flag set to true.
		Singleton<UIWidgetMaker>.GetInstance().MakeWorldProgressionScreen(true);
	}
}
