/*
 * Animates a progress bar toward the next boss, with a moving marker, a distance label, a chest
 * icon and sound cues. Dispatcher events (continue, return to main menu, game over) set a
 * screen-mode flag and rerun UpdateBarDataWhenPossible. That coroutine waits until the level and
 * boss timer exist, then picks a mode-specific setup that fills progressFrom, progressTo and the
 * distances. BarStartUpdate later sets updateBar, and Update then eases the bar across those
 * values, plays reaction triggers and raises onBossReached when the end is reached. When the boss
 * timer has no rounds left, the bar is swapped for a countdown and a reset price.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using TaldeDex;
using System;
using System.Text;

public class ProgressBarToBoss : MonoBehaviour
{
  /// <summary>
  /// Animator trigger IDs are hashed once so that SetTrigger calls skip the string lookup.
  /// </summary>
  private static int GAMEOVER_BOSS = Animator.StringToHash("boss_gameover");
  private static int BOSS_REACHED = Animator.StringToHash("boss_reached");
  private static int BOSS_REACT1 = Animator.StringToHash("boss_react1");
  private static int BOSS_REACT2 = Animator.StringToHash("boss_react2");

		private const string SFX_BOSS_REACT1 = "ui_progressbar_react1";
		private const string SFX_BOSS_REACT2 = "ui_progressbar_react2";
		private const string SFX_BOSS_REACH = "ui_progressbar_reach";
		private const string SFX_BOSS_GAMEOVER = "ui_progressbar_gameover";
		private const string SFX_BOSS_UPDATE = "ui_progressbar_update";
		private const string RTPC_PROGRESSBAR_SPEED = "progressbar_speed";
  /// <summary>
  /// SetUpdateMode uses these values to set the matching public in* flag.
  /// </summary>
  public enum UpdateMode
  {
    MainMenu, ContinueScreen, LevelTransition,
    GameOver
  }

  public delegate void OnBossReached();

  [SerializeField]
  private float minBarFill = 0.005f;
  [SerializeField]
  private float maxBarFill = 0.8f;

  [SerializeField]
  private float loadingBarSpeed = 0.5f;

  [SerializeField]
  private GameObject barBG;
  [SerializeField]
  private UnityEngine.UI.Image fillBar;
  [SerializeField]
  private Sprite chestSpriteAvailable;
  [SerializeField]
  private Sprite chestSpriteUnavailable;
  [SerializeField]
  private RectTransform floydTransform;
  [SerializeField]
  private float minFloydPosX;
  [SerializeField]
  private float maxFloydPosX;

  [SerializeField]
  private Animator barAnimator;
  [SerializeField]
  private AnimationCurve floydYPositions;

  [SerializeField]
  private GameObject rootObject;
  [SerializeField]
  private float progress;

  [SerializeField]
  private UnityEngine.UI.Text distanceToBossLabel;

  [SerializeField]
  private Material blackAndWhiteMaterial;
  [SerializeField]
  private UnityEngine.UI.Image chestImage;
  [SerializeField]
  private UnityEngine.UI.Image bossImage;

  [SerializeField]
  private GameObject greyLine;
  [SerializeField]
  private GameObject barFill;
  [SerializeField]
  private GameObject floydCounter;
  [SerializeField]
  private GameObject redBack;
  [SerializeField]
  private GameObject greenBack;
  [SerializeField]
  private GameObject NextBossInText;
  [SerializeField]
  private GameObject NextBossInTimer;
  [SerializeField]
  private GameObject NextBossPriceObject;
  [SerializeField]
  private GameObject background;

  [Space]
  [SerializeField]
  private DescriptionBubble textDescBubblePrefab;   // Description when player can claim free chest
  [SerializeField]
  private DescriptionBubble buttonDescBubblePrefab; // Description when player can buy timer

  /// <summary>
  /// Store timer used to check whether boss rounds remain and how long the cooldown lasts; it is
  /// assigned in Start, which Update relies on.
  /// </summary>
  private TaldeDex.IGameTimer boss_timer = null;

  private const string BOSS_TIMER_ID_ROOT = "boss_stack";
  private Text nextBossTimer;
  private Text nextBossPrice;
  private IStore store;

  private string resetTimerSku = "timer.boss_stack";


  private const string DESC_BOSS_AVAILABLE_TAG = "INFO_BUBBLE_DIST_TO_BOSS_READY";
  private const string DESC_NO_BOSS_AVAILABLE_TAG = "INFO_BUBBLE_DIST_TO_BOSS_COOLDOWN";
  /// <summary>
  /// Distances in scaled units at the start and end of the animation, worked out as total distance
  /// times (1 - progress).
  /// </summary>
  private float previousDistanceToBoss = 0;
  private float distanceToBoss = 0;

  private float distanceToProgress = 0f;
  private float animationDistance = 0f;
  /// <summary>
  /// interval is one fiftieth of the travelled span; eventTime is the next bar position at which an
  /// update sound plays.
  /// </summary>
  private float interval = 0f;
  private float eventTime = 0f;
  private float previousPos = 0f;
  private float progressFrom = 0f;
  private float progressTo = 0f;
  private float loadingProgress = 0f;
  /// <summary>
  /// updateBar is set only after the BarStartUpdate delay and cleared when the animation finishes;
  /// updated stops Update from restarting the data coroutine on every frame.
  /// </summary>
  private bool updateBar = false;
  private bool updated = false;
  private bool bossLevelDeath = false;
  private float percentInterval = 50f;

  public OnBossReached onBossReached;

  private bool animationRdy = false;

  private StringBuilder sBuilder = new StringBuilder();
  private const float TOUCHED_SPEED = 1f;
  private float speed = 1f;

  public bool inContinueScreen = false;
  public bool inMainMenu = false;
  public bool inLevelTransition = false;
  public bool inGameOverScreen = false;

  // Use this for initialization
  void Start()
  {
    // OnDestroy removes these handlers, so the dispatcher holds no reference to a destroyed bar.
    EventDispatcher.onEndRewind += SetContinue;
    EventDispatcher.onGameOverToMainMenu += SetMainMenu;
    EventDispatcher.onGameOver += SetGameOver;
    animationRdy = false;
    updateBar = false;

    // The boss timer is read from the store here, before Update first runs and dereferences it.
    store = Services.GetInstance().GetStore();

    boss_timer = store.GetTimer(BOSS_TIMER_ID_ROOT);
    nextBossTimer = NextBossInTimer.GetComponent<Text>();
    nextBossPrice = NextBossPriceObject.GetComponent<Text>();

    StartCoroutine(UpdateBarDataWhenPossible());
  }

  /// <summary>
  /// Each event handler clears the other screen flags and the updated flag, then rebuilds the bar
  /// for the new screen.
  /// </summary>
  private void SetContinue()
  {
    barBG.SetActive(true);
    inContinueScreen = true;
    inMainMenu = false;
    inGameOverScreen = false;
    updated = false;
    StartCoroutine(UpdateBarDataWhenPossible());
  }

  private void SetMainMenu()
  {
    barBG.SetActive(false);
    inContinueScreen = false;
    inMainMenu = true;
    inGameOverScreen = false;
    updated = false;
    StartCoroutine(UpdateBarDataWhenPossible());
  }

  private void SetGameOver()
  {
    barBG.SetActive(false);
    inContinueScreen = false;
    inMainMenu = false;
    inGameOverScreen = true;
    updated = false;
    StartCoroutine(UpdateBarDataWhenPossible());
  }

  /// <summary>
  /// Only the matching flag is set and no other flag is cleared, unlike the event handlers.
  /// </summary>
  public void SetUpdateMode(UpdateMode mode)
  {
    switch (mode)
    {
      case UpdateMode.ContinueScreen:
        inContinueScreen = true;
        break;
      case UpdateMode.GameOver:
        inGameOverScreen = true;
        break;
      case UpdateMode.LevelTransition:
        inLevelTransition = true;
        break;
      case UpdateMode.MainMenu:
        inMainMenu = true;
        break;
    }
  }

  private void OnDestroy()
  {
    EventDispatcher.onEndRewind -= SetContinue;
    EventDispatcher.onGameOverToMainMenu -= SetMainMenu;
    EventDispatcher.onGameOver -= SetGameOver;
  }

  /// <summary>
  /// Polls once per frame until the level exists, has a generator, is not generating and has a boss
  /// timer; after that the data calls below can read LevelInfo directly.
  /// </summary>
  IEnumerator UpdateBarDataWhenPossible()
  {
    while (Singleton<LevelInfo>.GetInstance() == null
      || Singleton<LevelInfo>.GetInstance().GetLevelGenerator() == null
      || Singleton<LevelInfo>.GetInstance().IsGeneratingLevel()
      || BossTimerUnavailable())
    {
      yield return new WaitForEndOfFrame();
    }

    UpdateBarState();

    // On the continue screen of a boss level the distance label is hidden.
    if (inContinueScreen && Singleton<LevelInfo>.GetInstance().IsBossLevel())
    {
      distanceToBossLabel.enabled = false;
    }
    else
    {
      distanceToBossLabel.enabled = true;
    }

    // Picks the setup: continue uses the distance at death, game over holds the bar at its final
    // value, and any other mode prepares a from-to animation.
    if (inContinueScreen)
    {
      UpdapteInContinueBarData();
    }
    else if (inGameOverScreen)
    {
      UpdateInGameOver();
    }
    else
    {
      UpdateBarData();
    }
  }
	
  /// <summary>
  /// Switches between two layouts: with no rounds left, the bar parts are hidden and the next-boss
  /// countdown, price and grey line are shown; otherwise the reverse.
  /// </summary>
  public void UpdateBarState()
  {
    bool barIsFull = boss_timer.RemainingRounds() <= 0;

    if (barIsFull)
    {
      bossImage.material = blackAndWhiteMaterial;

      barFill.SetActive(false);
      floydCounter.SetActive(false);
      redBack.SetActive(false);
      greenBack.SetActive(false);
      background.SetActive(false);

      NextBossInText.SetActive(true);
      NextBossInTimer.SetActive(true);
      NextBossPriceObject.SetActive(true);

      greyLine.SetActive(true);

      // The chest's description bubble follows the state: the purchase bubble while on cooldown,
      // the text bubble while a boss is available.
      DisplayDescriptionBubble ddb = chestImage.GetComponentInChildren<DisplayDescriptionBubble>();
      if (ddb != null)
      {
        ddb.SetDescBubblePrefab(buttonDescBubblePrefab);
        ddb.SetDescriptionTag(DESC_NO_BOSS_AVAILABLE_TAG);
      }
    }
    else
    {
      chestImage.material = null;
      bossImage.material = null;

      DisplayDescriptionBubble ddb = chestImage.GetComponentInChildren<DisplayDescriptionBubble>();
      if (ddb != null)
      {
        ddb.SetDescBubblePrefab(textDescBubblePrefab);
        ddb.SetDescriptionTag(DESC_BOSS_AVAILABLE_TAG);
      }

      barFill.SetActive(true);
      floydCounter.SetActive(true);
      redBack.SetActive(true);
      greenBack.SetActive(true);
      background.SetActive(true);

      NextBossInText.SetActive(false);
      NextBossInTimer.SetActive(false);
      NextBossPriceObject.SetActive(false);

      greyLine.SetActive(false);
    }
  }

  private bool BossTimerUnavailable()
  {
    return Singleton<LevelInfo>.GetInstance().GetBossTimer() == null;
  }

  /// <summary>
  /// Prepares the values that Update animates. Example: total 1000, progressFrom 0.2, progressTo
  /// 0.6 gives distances 800 then 400, a span of 0.4, an interval of 0.008 and a first eventTime of
  /// 0.208.
  /// </summary>
  private void UpdateBarData()
  {
    // With no rounds, the bar is set empty, the marker is placed at its start and the method
    // returns, so nothing is animated.
    if (!Singleton<LevelInfo>.GetInstance().GetBossTimer().HaveRounds())
    {
      distanceToBossLabel.enabled = false;
      fillBar.fillAmount = 0;

      float yPos = floydYPositions.Evaluate(0f);
      floydTransform.anchoredPosition = new Vector2(minFloydPosX, yPos);

      return;
    }

    Singleton<LevelInfo>.GetInstance().ProgressToBoss(out progressFrom, out progressTo);

    // In the main menu the bar starts at its target, so it shows the current progress without
    // moving.
    if (inMainMenu)
    {
      progressFrom = progressTo;
    }

    // After a death on a boss level the bar runs backwards from full to empty.
    if (bossLevelDeath)
    {
      progressFrom = 1;
      progressTo = 0;
    }

    int totalDistanceToBoss = Singleton<LevelInfo>.GetInstance().TotalScaledDistanceToBoss();

    previousDistanceToBoss = (int)(totalDistanceToBoss * (1 - progressFrom));
    distanceToBoss = (int)(totalDistanceToBoss * (1 - progressTo));

    distanceToBossLabel.text = previousDistanceToBoss.ToString();

    distanceToProgress = Mathf.Abs(progressTo - progressFrom);
    interval = distanceToProgress / percentInterval;
    loadingProgress = 0f;
    // Moving backwards, the first sound point lies below the start.
    eventTime = progressFrom + interval * (bossLevelDeath ? -1 : 1);

    rootObject.SetActive(true);
    UpdateBarTransform(progressFrom);
  }

  /// <summary>
  /// Same as UpdateBarData, except that the start is always set to the target, so the bar holds
  /// still unless a boss-level death reverses it.
  /// </summary>
  private void UpdateInGameOver()
  {

    if (!Singleton<LevelInfo>.GetInstance().GetBossTimer().HaveRounds())
    {
      distanceToBossLabel.enabled = false;
      fillBar.fillAmount = 0;

      float yPos = floydYPositions.Evaluate(0f);
      floydTransform.anchoredPosition = new Vector2(minFloydPosX, yPos);

      return;
    }

    Singleton<LevelInfo>.GetInstance().ProgressToBoss(out progressFrom, out progressTo);
    progressFrom = progressTo;

    if (bossLevelDeath)
    {
      progressFrom = 1;
      progressTo = 0;
    }

    int totalDistanceToBoss = Singleton<LevelInfo>.GetInstance().TotalScaledDistanceToBoss();

    previousDistanceToBoss = (int)(totalDistanceToBoss * (1 - progressFrom));
    distanceToBoss = (int)(totalDistanceToBoss * (1 - progressTo));

    distanceToBossLabel.text = previousDistanceToBoss.ToString();

    distanceToProgress = Mathf.Abs(progressTo - progressFrom);
    interval = distanceToProgress / percentInterval;
    eventTime = progressFrom + interval * (bossLevelDeath ? -1 : 1);

    rootObject.SetActive(true);
    UpdateBarTransform(progressFrom);
  }

  /// <summary>
  /// Places the bar straight at the progress reached at death, with no animation. Example: total
  /// 1000 and distanceOnDeath 300 give (1000 - 300) / 1000 = 0.7.
  /// </summary>
  private void UpdapteInContinueBarData()
  {
    int distanceOnDeath = Singleton<LevelInfo>.GetInstance().GetDistanceOnDeath();

    float progress =
        (float)(Singleton<LevelInfo>.GetInstance().TotalScaledDistanceToBoss() - distanceOnDeath) / (float)Singleton<LevelInfo>.GetInstance().TotalScaledDistanceToBoss();

    if (inContinueScreen && Singleton<LevelInfo>.GetInstance().IsBossLevel())
    {
      distanceToBossLabel.enabled = false;
    }
    else
    {
      distanceToBossLabel.enabled = true;
    }

    // On a boss level the bar is drawn full.
    if (Singleton<LevelInfo>.GetInstance().IsBossLevel())
    {
      UpdateBarTransform(1);
    }
    else
    {
      UpdateBarTransform(progress);
    }

    // A negative distance at death is shown as 0.
    if (distanceOnDeath < 0)
      distanceOnDeath = 0;
    distanceToBossLabel.text = distanceOnDeath.ToString();
    updateBar = false;
  }

  /// <summary>
  /// Each frame: the chest sprite and countdown follow the remaining boss rounds, and while
  /// updateBar is set the bar eases from progressFrom to progressTo.
  /// </summary>
  void Update()
  {
    if (boss_timer.RemainingRounds() <= 0)
    {
      UpdateTimers();
      chestImage.sprite = chestSpriteUnavailable;
    }
    else
    {
      chestImage.sprite = chestSpriteAvailable;

      // When rounds become available again, the data coroutine restarts once until a handler
      // clears updated.
      if (!updated)
      {
        updated = true;
        StartCoroutine(UpdateBarDataWhenPossible());
      }
    }

    if (!inContinueScreen)
    {
      if (updateBar)
      {
        if (!Singleton<LevelInfo>.GetInstance().GetBossTimer().HaveRounds())
        {
          updateBar = false;
          AnimationReady();
        }

        // SmoothStep eases both the bar position and the distance label, so they start and finish
        // slowly.
        progress = Mathf.SmoothStep(progressFrom, progressTo, loadingProgress);

        animationDistance = (int)Mathf.SmoothStep(previousDistanceToBoss, distanceToBoss, loadingProgress);

        // Distances of zero or less leave the label empty instead of showing 0.
        if (animationDistance <= 0)
        {
          distanceToBossLabel.text = string.Empty;
        }
        else
        {
          distanceToBossLabel.text = animationDistance.ToString();
        }
        // This dosent have to run every frame when not updating
        UpdateBarTransform(progress);

        // With loadingBarSpeed 0.5 and speed 1 the animation lasts about two seconds.
        loadingProgress += loadingBarSpeed * Time.deltaTime * speed;

        // On finishing, IsDone starts returning true and the end-of-run trigger and sound are
        // chosen.
        if (loadingProgress >= 1f)
        {
          updateBar = false;
          AnimationReady();
          SetAnimation();
        }
      }
    }
  }

  /// <summary>
  /// Sets fill, marker position and sound parameter for progress p. Fill is minBarFill + maxBarFill
  /// * p, so p 0.5 gives 0.005 + 0.4 = 0.405. The marker moves along X by lerp and along Y by the
  /// curve.
  /// </summary>
  private void UpdateBarTransform(float p)
  {
    float previousValue = previousPos;
    fillBar.fillAmount = minBarFill + (maxBarFill * p);
    float posX = Mathf.Lerp(minFloydPosX, maxFloydPosX, p);
    previousPos = posX;
    // The speed parameter is the marker's move this frame as a share of the bar length, divided by
    // frame time.
    float rtpc = Mathf.Abs(((posX - previousValue) / (minFloydPosX - maxFloydPosX)) / Time.deltaTime);

    float yPos = floydYPositions.Evaluate(p);
    floydTransform.anchoredPosition = new Vector2(posX, yPos);

		AkSoundEngine.SetRTPCValue(RTPC_PROGRESSBAR_SPEED, rtpc);

    // An update sound plays each time p crosses eventTime, after which eventTime moves one
    // interval further in the direction of travel.
    if (bossLevelDeath)
    {
      if (p < eventTime)
      {
        eventTime = p - interval;
        WwiseEventManager.SendSFXEvent(SFX_BOSS_UPDATE, gameObject);
      }
    }
    else
    {
      if (p > eventTime)
      {
        eventTime = p + interval;
        WwiseEventManager.SendSFXEvent(SFX_BOSS_UPDATE, gameObject);
      }
    }
  }

  /// <summary>
  /// Skipped after a boss-level death and on the game-over screen. Targets up to 0.5 play the first
  /// reaction, those below 1 play the second, and 1 or more plays the reached animation and calls
  /// onBossReached.
  /// </summary>
  private void SetAnimation()
  {
    if (!bossLevelDeath && !inGameOverScreen)
    {
      if (progressTo <= 0.5f)
      {
        barAnimator.SetTrigger(BOSS_REACT1);
        // SFX
        WwiseEventManager.SendSFXEvent(SFX_BOSS_REACT1, gameObject);
      }
      else if (progressTo < 1f)
      {
        barAnimator.SetTrigger(BOSS_REACT2);
        // SFX
        WwiseEventManager.SendSFXEvent(SFX_BOSS_REACT2, gameObject);
      }
      else if (progressTo >= 1f)
      {
        barAnimator.SetTrigger(BOSS_REACHED);
        // SFX
        WwiseEventManager.SendSFXEvent(SFX_BOSS_REACH, gameObject);

        if (onBossReached != null)
        {
          onBossReached();
        }
      }
    }
  }

  /// <summary>
  /// Formats the remaining cooldown as two-digit parts, so 1h 5m 9s shows "01h 05m 09s", and shows
  /// the store price for resetting the timer.
  /// </summary>
  private void UpdateTimers()
  {
    TimeSpan span = boss_timer.RemainingTime();
    // The shared builder is cleared rather than replaced, since this runs on every frame of the
    // cooldown.
    sBuilder.Remove(0, sBuilder.Length);
    sBuilder.Append(string.Format("{0:00}", span.Hours));
    sBuilder.Append("h");
    sBuilder.Append(" ");
    sBuilder.Append(string.Format("{0:00}", span.Minutes));
    sBuilder.Append("m");
    sBuilder.Append(" ");
    sBuilder.Append(string.Format("{0:00}", span.Seconds));
    sBuilder.Append("s");

    nextBossTimer.text = sBuilder.ToString();

    nextBossPrice.text = store.GetProductListing(resetTimerSku).displayPrice;
  }

  private void AnimationReady()
  {
    animationRdy = true;
  }

  /// <summary>
  /// Bar animation starts only after this delay; until then Update leaves the bar where the setup
  /// put it.
  /// </summary>
  public void BarStartUpdate(float delay)
  {
    StartCoroutine(TurnOnUpdate(delay));
  }

  IEnumerator TurnOnUpdate(float delay)
  {
    yield return new WaitForSeconds(delay);
    updateBar = true;
  }

  /// <summary>
  /// Must come before the data setup so that the reversed, full-to-empty animation is used.
  /// </summary>
  public void ActivateBossLevelAnimation()
  {
    barAnimator.SetTrigger(GAMEOVER_BOSS);
    bossLevelDeath = true;
  }

  public void SetSpeed(bool fast = false)
  {
      speed = fast ? 1f : 1f;
      if (barAnimator != null)
      {
          barAnimator.speed = speed;
      }
  }

  /// <summary>
  /// True once the animation has finished, or once it stopped because no rounds remained.
  /// </summary>
  public bool IsDone()
  {
    return animationRdy;
  }
}
