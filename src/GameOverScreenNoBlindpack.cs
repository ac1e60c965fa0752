/*
 * Game over screen that fills itself in on Start. It hides the experience display, labels the zone
 * and world from LevelInfo and shows the number of spawned avatars. It plays its sound, restores
 * normal time pace, starts the delayed recording stop, and shows the gameover ad once the main
 * tutorial is done. It then builds a progress bar and a score list through the parent
 * UIWidgetMaker and writes the game stats into the score list's scrolling label.
 * InstanciateScoreList must run before GenerateStats, because statsLabel is only assigned there.
 * GoToHomeScreen, guarded by done, saves storage, raises Restart and loads the Main scene, and
 * OnDestroy returns the score list to the pool.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using TaldeDex;

public class GameOverScreenNoBlindpack : MonoBehaviour
{
	private const string GAMEOVER_SFX_EVENT = "ui_gameover";
	private const string GOTO_HOMESCREEN_SFX_EVENT = "ui_goto_homescreen";
	private const string NUMBERS_FORMAT = "0";
	private const string ME = "ME";

	[SerializeField]
	private float restartDelay = default(float);
	[SerializeField]
	private float everyplayDelay = default(float);
	[SerializeField]
	private GameObject topButton = default(GameObject);
	[SerializeField]
	private Transform progressBarParent = default(Transform);
	[SerializeField]
	private Transform scoreListParent = default(Transform);
	[SerializeField]
	private Text zoneText = default(Text);
	[SerializeField]
	private Text zoneNumber = default(Text);
	[SerializeField]
	private Text numberOfFloyds = default(Text);
	[SerializeField]
	private WorldLabel worldLabel = default(WorldLabel);

	/// <summary>
	/// Not serialized: it is taken from the score list's marquesineLabel in InstanciateScoreList.
	/// </summary>
	private Text statsLabel;

	/// <summary>
	/// Delay in seconds passed to the progress bar's BarStartUpdate.
	/// </summary>
	[SerializeField]
	private float barDelay = 3.5f;

	private LevelInfo levelInfo;
	private TimeScaleHandler timeHandler;
	private GameObject scoreListGO;
	private bool done;
	private UIWidgetMaker widgetMaker;

	void Start()
	{
		PlayerExp.GetInstance().Show(false);

		levelInfo = LevelInfo.GetInstance();
		bool boss = levelInfo.IsBossLevel();
		zoneText.text			= levelInfo.GetLevelLabelName();
		zoneNumber.text			= levelInfo.GetLevelLabelNumber();
		worldLabel.ConfigureWorldLabel(levelInfo.GetLevelType(), levelInfo.IsBossLevel(), levelInfo.InTutorial());

		int spawnedAvatars = AvatarSpawner.GetInstance().spawnedAvatars;
		numberOfFloyds.text = spawnedAvatars.ToString("0");

		WwiseEventManager.SendSFXEvent(GAMEOVER_SFX_EVENT, gameObject);

		timeHandler = TimeScaleHandler.GetInstance();
		timeHandler.NormalPace ();

		StartCoroutine(EnableEveryplay());
		if(TutorialManager.GetInstance().WasItReachedCheckpoint("MainTutoCompleted"))
		{
			Services.GetInstance().GetAdNetwork().RequestAd("gameover").Show();
		}
		

		// Must be set before the two Instanciate calls below, which build their widgets through
		// it.
		widgetMaker = GetComponentInParent<UIWidgetMaker>();

		InstanciateProgressBar(boss);
		InstanciateScoreList(boss);
		GenerateStats();

		done = false;
	}

	void OnDestroy()
	{
		// Unity's bool conversion is false for a null or destroyed object, so the pool release is
		// skipped when no list was made or it is already gone.
		if (scoreListGO)
		{
			Pool.Destroy(scoreListGO);
		}
	}

	private IEnumerator EnableEveryplay ()
	{
		yield return new WaitForSeconds (everyplayDelay);

		EveryplayManager.Metadata metadata = new EveryplayManager.Metadata();
		metadata.level = LevelInfo.GetInstance().GetLevelNbr();
		metadata.avatarNbr = AvatarSpawner.GetInstance().GetTotalAvatars() - AvatarSpawner.lastAvatarSpawned;
		metadata.remainingTime = DeathTimer.GetInstance().GetTimeLeft();
		metadata.bossLevel = LevelInfo.GetInstance().IsBossLevel();
		metadata.score = ScoreBag.GetInstance().Score;

		// Recording metadata is sent only at HD quality; otherwise the coroutine just waits.
		if (QualitySelector.IsHD ())
		{
			EveryplayManager.GetInstance().RecordStop(metadata);
		}
		
	}

	public void GoToHomeScreen()
	{
		if (done)
		{
			return;
		}

		WwiseEventManager.SendSFXEvent(GOTO_HOMESCREEN_SFX_EVENT, gameObject);

		done = true;
		// Storage is saved before Restart and the scene load, so progress reaches storage before
		// the scene changes.
		TaldeDex.Services.GetInstance().GetPersistentStorage().SaveAll();

		EventDispatcher.Restart ();
		Loading.LoadScene ("Main");
	}

	private void InstanciateProgressBar (bool boss)
	{
		GameObject progressBarGO = widgetMaker.MakeProgressBar (ProgressBarToBoss.UpdateMode.GameOver);
		// SetParent keeps the world position, so the local position is then zeroed to place the
		// bar at the parent's origin.
		progressBarGO.transform.SetParent (progressBarParent);
		progressBarGO.transform.localPosition = Vector3.zero;
		ProgressBarToBoss progressBar = progressBarGO.GetComponent<ProgressBarToBoss>();
		progressBar.inGameOverScreen = true;

		if (boss)
		{
			progressBar.ActivateBossLevelAnimation();
		}

		progressBar.BarStartUpdate(barDelay);
	}

	private void InstanciateScoreList (bool boss)
	{
		this.scoreListGO = widgetMaker.MakeScoreList ();

		RectTransform rectTransform = scoreListGO.GetComponent<RectTransform>();
		// With worldPositionStays false, a zero sizeDelta and a zero anchoredPosition, the list
		// sits exactly on the rect between its anchors inside scoreListParent.
		rectTransform.SetParent (scoreListParent, false);
		rectTransform.localScale = Vector3.one;
		rectTransform.sizeDelta = Vector2.zero;
		rectTransform.anchoredPosition = Vector2.zero;

		ScoreList scoreList = scoreListGO.GetComponent<ScoreList>();
		statsLabel = scoreList.marquesineLabel;

		// The missed display is turned on only for boss levels outside the tutorial.
		if (boss && !levelInfo.InTutorial())
		{
			scoreList.ActivateMissed();
		}
	}

	private void GenerateStats ()
	{
		string gameOverStats = GamePlayStats.GetInstance().GetGameOverStats();
		statsLabel.text = gameOverStats;

		// The marquee starts after the text is set, since it works on the label's current content.
		statsLabel.GetComponentInParent<TextMarquesine>().DoMarquesine();
	}

	public void ShowShareScreen()
	{
        widgetMaker.MakeShareScreen();
	}
}
