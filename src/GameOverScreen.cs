/*
 * Game over screen that plays its sound and restores normal time pace on Start. Once
 * BlindPackOpened runs, it starts a delayed coroutine that reveals the share buttons and, at HD
 * quality, stops recording with level metadata; it also shows the gameover ad after the main
 * tutorial is completed. GoToHomeScreen works only once: it raises GameOverToMainMenu, hides both
 * button groups and returns this object to the pool.
 */
using System.Collections;
using UnityEngine;
using TaldeDex;

public class GameOverScreen : MonoBehaviour 
{
	private const string GAMEOVER_SFX_EVENT = "ui_gameover";
	private const string GOTO_HOMESCREEN_SFX_EVENT = "ui_goto_homescreen";

	[SerializeField]
	private float restartDelay = default(float);

	[SerializeField]
	private float everyplayDelay = default(float);

	[SerializeField]
	private GameObject topButton = default(GameObject);

	[SerializeField]
	private GameObject everyplayButtons = default(GameObject);

	[SerializeField]
	private Sticker[] kindsTest = default(Sticker[]);

	private TimeScaleHandler timeHandler;
	private bool done;

	void Start()
	{
		WwiseEventManager.SendSFXEvent(GAMEOVER_SFX_EVENT, gameObject);

		timeHandler = TimeScaleHandler.GetInstance();
		timeHandler.NormalPace ();

		done = false;
	}

	void BlindPackOpened ()
	{
		StartCoroutine(EnableEveryplay());
		if(TutorialManager.GetInstance().WasItReachedCheckpoint("MainTutoCompleted"))
		{
			Services.GetInstance().GetAdNetwork().RequestAd("gameover").Show();
		}
	}

	private IEnumerator EnableEveryplay ()
	{
		yield return new WaitForSeconds (everyplayDelay);
		everyplayButtons.SetActive(true);

		EveryplayManager.Metadata metadata = new EveryplayManager.Metadata();
		metadata.level = LevelInfo.GetInstance().GetLevelNbr();
		// The avatar count is the total minus the index of the last spawned avatar, as given by
		// the spawner.
		metadata.avatarNbr = AvatarSpawner.GetInstance().GetTotalAvatars() - AvatarSpawner.lastAvatarSpawned;
		metadata.remainingTime = DeathTimer.GetInstance().GetTimeLeft();
		metadata.bossLevel = LevelInfo.GetInstance().IsBossLevel();
		metadata.score = ScoreBag.GetInstance().Score;
		
		if (QualitySelector.IsHD ())
		{
			EveryplayManager.GetInstance().RecordStop(metadata);
		}
	}


	public void GoToHomeScreen()
	{
		// done drops repeated presses, so the sound, dispatch and pool release happen only once.
		if (done)
		{
			return;
		}

		WwiseEventManager.SendSFXEvent(GOTO_HOMESCREEN_SFX_EVENT, gameObject);
		done = true;
		StartCoroutine(Restart(0f));
	}

	IEnumerator Restart(float delay)
	{
		yield return new WaitForSeconds(delay);

		EventDispatcher.GameOverToMainMenu();

		topButton.SetActive(false);
		everyplayButtons.SetActive(false);

		// The pool release comes last, after the dispatch and the button hiding in this coroutine.
		Pool.Destroy(gameObject);
	}
}
