/*
 * Drives the free sticker pack widget from a store timer whose rounds are the free packs. About
 * every 0.9 s of unscaled time, Update refreshes each pack's animator state and the open, locked
 * and cooldown buttons. It also shows either a countdown to the next round or the localized
 * open-gifts text. ClaimStickerPack consumes a round, grants and reports a free pack, and may
 * start a coroutine that shows the unlock promo once the pack screen closes. The timer is found
 * lazily and cached, and OnUnlockFreePack clears that cache so the timer is looked up again. Start
 * subscribes to dispatcher events that show or hide the object, and OnDestroy unsubscribes.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

using TaldeDex;
using System.Text;
using System.Collections;


public class FreePacksCounter : MonoBehaviour
{
	private const string TIMER_ID_1 = "pack_reward";
	private const string TIMER_ID_2 = "pack_reward2";
	private const string TIMER_FORMAT = "{0:d2}:{1:d2}:{2:d2}";
	private const string NEXT_IN_FREE_PACKS_ID = "NEXT_IN";

	/// <summary>
	/// Number of pack slots once fully unlocked; when no round is ready, MaxRounds below this shows
	/// the locked button, otherwise the cooldown one.
	/// </summary>
	private const int MAX_FREE_PACKS_COUNT = 2;
	private const string COMPLETED_TUTO_CHECKPOINT = "MainTutoCompleted";
	private const string TUTO_CHECKPOINT = "MissionsButton";

	/// <summary>
	/// Hashed once; they are used as animator state names in UpdatePacks and, for HaveFreePacks, as
	/// the tutorial trigger.
	/// </summary>
	private static int haveFreePacksHash = Animator.StringToHash ("HaveFreePacks");
	private static int readyHash = Animator.StringToHash ("Ready");
	private static int inCooldownHash = Animator.StringToHash ("InCooldown");
	private static int lockedHash = Animator.StringToHash ("Locked");
	private static int pressedHash = Animator.StringToHash ("Pressed");


	[SerializeField]
	private Sprite disabledSprite;
	[SerializeField]
	private Sprite enabledSprite;
	[SerializeField]
	private Sprite pressedSprite;

    [SerializeField] private GameObject[] packs;
	[SerializeField] private GameObject openButton;
	[SerializeField] private GameObject inCooldownButton;
	[SerializeField] private GameObject lockedButton;
	
	[SerializeField] private Text openPacksLabel;
	[SerializeField] private Text countDownLabel;

	[SerializeField]
	private Image backLabel;
	[SerializeField]
	private Color giftsAvailableColor;
	[SerializeField]
	private Color giftsUnavailableColor;

	private bool active;
	private Animator[] packAnimators;
	private StringBuilder sBuilder;

	private float lastTime;
	private bool inTutorial;

	/// <summary>
	/// Holds the localization key until Start replaces it with the translated text.
	/// </summary>
	private string gifts_string = "OPEN_GIFTS";

	private IGameTimer _timer = null;
	/// <summary>
	/// Prefers the pack_reward2 timer when it is active, otherwise pack_reward; the choice stays
	/// cached until OnUnlockFreePack sets _timer to null.
	/// </summary>
	private IGameTimer timer
	{
		get
		{
			if (_timer == null)
			{
				IStore store = Services.GetInstance().GetStore();
				_timer = store.GetTimer(TIMER_ID_2);
				if (!_timer.IsActive())
				{
					_timer = store.GetTimer(TIMER_ID_1);
				}
			}
			return _timer;
		}
	}


	/// <summary>
	/// Starting at 1 delays the first refresh in Update by about a second; after that it repeats
	/// every updateFrequency seconds.
	/// </summary>
	private float updateTimer = 1;
	private float updateFrequency = 0.9f;

	private Coroutine promoCoroutine;

	void Start()
	{
		sBuilder = new StringBuilder ();
		gifts_string = Services.GetInstance().GetI18NSupport().LocalizeString(gifts_string);

        // packAnimators runs parallel to packs, so index i in UpdatePacks is pack i.
        packAnimators = new Animator[packs.Length];
        for (int i = 0; i < packs.Length; i++)
		{
			packAnimators [i] = packs[i].GetComponent<Animator>();
        }
        UpdatePacks ();

        // Computed once, so the tutorial state is not re-read during this object's life.
        inTutorial = !TutorialManager.GetInstance ().WasItReachedCheckpoint (TUTO_CHECKPOINT);
		EventDispatcher.onGameOverToMainMenu += Activate;
		EventDispatcher.onStartReplay += Deactivate;
		EventDispatcher.onUnlockFreePack += OnUnlockFreePack;
	}

	void Activate()
	{
		this.gameObject.SetActive (true);
	}

	void Deactivate()
	{
		this.gameObject.SetActive (false);
	}
	
    void Update ()
    {
		updateTimer -= Time.unscaledDeltaTime;
		if (updateTimer <= 0)
		{
			updateTimer = updateFrequency;
			TimeSpan remainingTime = timer.RemainingTime();
			UpdatePacks ();

			// With no round ready, a countdown to the next one is shown; TimeSpan.Hours is only
			// the hours part, so whole days do not appear in it.
			if (!timer.HaveRounds())
			{
				openPacksLabel.gameObject.SetActive (true);
				countDownLabel.gameObject.SetActive (true);

				// The builder is reused across refreshes, so it is emptied before each new time is
				// written.
				sBuilder.Remove (0, sBuilder.Length);
				Functions.AddTimeToStringBuilder (ref sBuilder, remainingTime.Hours, remainingTime.Minutes, remainingTime.Seconds);
				countDownLabel.text = sBuilder.ToString ();

				openPacksLabel.text = Services.GetInstance().GetI18NSupport().LocalizeString(NEXT_IN_FREE_PACKS_ID);
			}
			else
			{
				countDownLabel.gameObject.SetActive (false);

				openPacksLabel.text = gifts_string;
				backLabel.color = giftsAvailableColor;
			}
		}

		// Runs every frame, not only on refresh, so the trigger is set again each frame while in
		// the tutorial with a pack ready.
		if(inTutorial && timer.HaveRounds())
		{
			TutorialManager.GetInstance().SetTrigger(haveFreePacksHash);
		}
    }

    /// <summary>
    /// Slot i is Locked when i is at least MaxRounds, Ready when i is below RemainingRounds, and
    /// otherwise InCooldown. For example, with MaxRounds 2, RemainingRounds 1 and three slots, the
    /// result is Ready, InCooldown, Locked. Ready slots start at normalized time 0.3 times i so
    /// their animations are staggered.
    /// </summary>
    void UpdatePacks() 
	{
		for (int i = 0; i < packAnimators.Length; i++)
		{
			if (timer.MaxRounds(false) > i)
			{
				if( i < timer.RemainingRounds())
				{
					// Play runs only when the state differs, so a refresh does not restart a
					// running animation, and a Pressed pack is not pushed back to Ready.
					if (packAnimators [i].GetCurrentAnimatorStateInfo (0).shortNameHash != readyHash)
					{
						if (packAnimators [i].GetCurrentAnimatorStateInfo (0).shortNameHash != pressedHash)
						{
							packAnimators [i].Play (readyHash, 0, 0.3f * i);
						}
					}
				}
				else
				{
					if (packAnimators [i].GetCurrentAnimatorStateInfo (0).shortNameHash != inCooldownHash)
					{
						packAnimators [i].Play (inCooldownHash);
					}
				}
			}
			else
			{
				if (packAnimators [i].GetCurrentAnimatorStateInfo (0).shortNameHash != lockedHash)
				{
					packAnimators [i].Play (lockedHash);
				}
			}
		}

		// Exactly one button is active: open when a round is ready, otherwise locked or cooldown
		// depending on MaxRounds against MAX_FREE_PACKS_COUNT.
		openButton.SetActive (timer.HaveRounds());
		lockedButton.SetActive (!timer.HaveRounds() && timer.MaxRounds(false) < MAX_FREE_PACKS_COUNT);
		inCooldownButton.SetActive (!timer.HaveRounds () && !(timer.MaxRounds(false) < MAX_FREE_PACKS_COUNT));
    }

	public void ClaimStickerPack()
	{
		// Presses less than 2 s of unscaled time apart are dropped; since lastTime starts at 0, a
		// press in the first 2 s after startup is dropped as well.
		if (Time.unscaledTime - lastTime < 2)
		{
			return;
		}
		lastTime = Time.unscaledTime;

		if (timer.RemainingRounds() > 0)
		{

			timer.ConsumeRound ();
			// Refreshing right after ConsumeRound shows the slot moving to cooldown without
			// waiting for the next periodic update.
			UpdatePacks ();


			StickerPack freePack = StickerManager.GetInstance().GetStickerPack(StickerPack.PackType.FREE, "free");

			string origin = string.Format("EarnedPack:{0}", freePack.origin);
			string packInfo = string.Format("Pack:{0}", freePack.packType.ToString());
			// The total is read before GetStickerPackGoodies grants the pack, so the event reports
			// the amount beforehand.
			long previousAmount = (long)freePack.GetTotalStickerAmount();
			Services.GetInstance ().GetAnalytics().SendEvent ("Packs", origin, packInfo, previousAmount);

			StickerManager.GetInstance ().GetStickerPackGoodies (freePack, true);

			EventDispatcher.GainedStickerPacks (new StickerPack[] { freePack }, false);
			Services.GetInstance().GetAnalytics().SendEvent("Packs", "FreePackClicked", "FreePackClicked");

			// Only one promo coroutine runs at a time; it sets promoCoroutine back to null on
			// every exit path.
			if (promoCoroutine == null)
			{
				promoCoroutine = StartCoroutine(ShowFreePackPromotion());
			}
		}
        else
        {
			// With no rounds left, pressing only shows the first pack's description bubble, if it
			// has one.
			DisplayDescriptionBubble script = packs[0].GetComponent<DisplayDescriptionBubble>();
			if (script != null)
			{
				script.DisplayDescription();
			}
		}
    }

	private void OnUnlockFreePack()
	{
		// Dropping the cached timer makes the next access choose between the two timers again, for
		// example switching to pack_reward2 once it is active.
		_timer = null;
		UpdatePacks();
	}

	private void OnDestroy()
	{
		EventDispatcher.onGameOverToMainMenu -= Activate;
		EventDispatcher.onStartReplay -= Deactivate;
		EventDispatcher.onUnlockFreePack -= OnUnlockFreePack;
	}

	/// <summary>
	/// Shows the promo only if the main tutorial is completed and no round is ready after this
	/// claim, and only after the pack screen has closed.
	/// </summary>
	private IEnumerator ShowFreePackPromotion()
	{
		bool tutorialCompleted = TutorialManager.GetInstance().WasItReachedCheckpoint(COMPLETED_TUTO_CHECKPOINT);
		if (!tutorialCompleted)
		{
			promoCoroutine = null;
			yield break;
		}

		if (timer.HaveRounds())
		{
			promoCoroutine = null;
			yield break;
		}

		bool waitingForOpenStickerPackScreen = true;
		// The flag is captured by the delegate, so the loop below ends on the frame after
		// onPackScreenClose fires.
		EventDispatcher.onPackScreenClose += delegate()
		{
			waitingForOpenStickerPackScreen = false;
		};

		while (waitingForOpenStickerPackScreen)
		{
			yield return null;
		}

		UnlockFreePackScreen.ShowPromo();
		promoCoroutine = null;
	}
}
