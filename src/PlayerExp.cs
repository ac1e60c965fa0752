/*
 * Animated experience bar. Start reads the level, the XP within it and the XP needed from the XP
 * manager. UpdateExpBar queues points in xpToAdd, and Update feeds them in at up to xpPerSecond of
 * unscaled time, capped at the level requirement. Reaching the requirement triggers the level-up
 * animation. On a later frame UpgradeLevel resets the bar for the next level and, if a pack was
 * earned, opens the level-up screen, pausing filling until it calls back. Replay, game-over and
 * upgrade-screen events decide visibility.
 */
using System.Text;
using UnityEngine;
using UnityEngine.UI;

public class PlayerExp : Singleton<PlayerExp>
{
    private const string UPGRADE_SCREEN_NAME = "UpgradeScreen";

    private static int levelUpHash = Animator.StringToHash("LevelUp");

    private static int levelUpDoneHash = Animator.StringToHash("LevelUpDone");

    [SerializeField]
    private Image fillImage;

    [SerializeField]
    private Text xpLabel;

    [SerializeField]
    private Text levelLabel;

    [SerializeField]
    private Transform xpItemsFinalPosition;

    private CanvasGroup cg;

    private Animator animator;

    /// <summary>
    /// The displayed level's requirement, fill and queue. They lag behind realXp and realLvl, which
    /// mirror the XP manager after each gain event.
    /// </summary>
    private float currLvlXpReq;

    private float currXp;

    private float xpToAdd;

    private int currLvl;

    private int realXp;

    private int realLvl;

    private bool upgrading;

    private bool playing;

    private const float MIN = 0.001f;

    [Space]
    [SerializeField]
    private float xpPerSecond = 30f;

    private bool levelUpEnable = true;

    private bool visible = true;

    private StringBuilder _sb;

    /// <summary>
    /// True from a level-up until the level-up screen calls back; while set, no XP is fed into the
    /// bar.
    /// </summary>
    public bool Leveling { get; private set; }

    private void Start()
    {
        EventDispatcher.onPlayerGainedXp += OnPlayerGainedXp;
        EventDispatcher.onStartReplay += OnStartReplay;
        EventDispatcher.onGameOver += OnGameOver;
        EventDispatcher.onPopupOpen += OnPopUpUpgradeScreenOpen;
        EventDispatcher.onPopupClose += OnPopUpUpgradeScreenClose;
        cg = GetComponent<CanvasGroup>();
        animator = GetComponent<Animator>();
        realXp = Singleton<XPManager>.GetInstance().GetLevelXP();
        currXp = realXp;
        currLvlXpReq = Singleton<XPManager>.GetInstance().GetLevelXPNeeded();
        xpToAdd = 0f;
        realLvl = Singleton<XPManager>.GetInstance().GetLevel();
        currLvl = realLvl;
        UpdateBarValues(currLvl, currXp, currLvlXpReq);
    }

    protected override void OnDestroy()
    {
        EventDispatcher.onPlayerGainedXp -= OnPlayerGainedXp;
        EventDispatcher.onStartReplay -= OnStartReplay;
        EventDispatcher.onPopupOpen -= OnPopUpUpgradeScreenOpen;
        EventDispatcher.onPopupClose -= OnPopUpUpgradeScreenClose;
        EventDispatcher.onGameOver -= OnGameOver;
        base.OnDestroy();
    }

    private void OnPlayerGainedXp(int gainedExp)
    {
        realXp = Singleton<XPManager>.GetInstance().GetLevelXP();
        realLvl = Singleton<XPManager>.GetInstance().GetLevel();
    }

    public void UpdateExpBar(int gainedExp)
    {
        xpToAdd += gainedExp;
    }

    public Vector3 GetXpItemsFinalPosition()
    {
        if (xpItemsFinalPosition == null)
        {
            return base.transform.position;
        }
        return xpItemsFinalPosition.position;
    }

    public bool IsVisible()
    {
        return visible;
    }

    public void Show(bool visible)
    {
        this.visible = visible;
        // Hides by zeroing alpha and blocking input instead of deactivating, so Update keeps
        // running.
        cg.alpha = (visible ? 1 : 0);
        cg.interactable = visible;
        cg.interactable = visible;
        cg.blocksRaycasts = visible;
    }

    public void RestoreVisibility()
    {
        // Visible outside play, and during play only while the upgrade screen is open.
        Show(!playing || upgrading);
    }

    public void EnableLevelUp(bool value)
    {
        levelUpEnable = value;
    }

    private void Update()
    {
        // Runs before the fill step, so a bar filled last frame rolls over now; with levelUpEnable
        // false the bar stays full and waits.
        if (levelUpEnable && currXp >= currLvlXpReq)
        {
            UpgradeLevel();
        }
        if (!(xpToAdd <= 0f) && !(currXp >= currLvlXpReq) && !Leveling)
        {
            // Step is the smallest of the frame's rate, the room left and the queue. For example,
            // at 30 XP/s and a 0.02 s frame, with 50 of 100 filled and 10 queued, the step is 0.6.
            float num = Mathf.Min(xpPerSecond * Time.unscaledDeltaTime, currLvlXpReq - currXp, xpToAdd);
            xpToAdd -= num;
            currXp += num;
            // Snaps the fill to the requirement when it is within 0.001, so float rounding cannot
            // leave the bar just short.
            if (currLvlXpReq - currXp < 0.001f)
            {
                currXp = currLvlXpReq;
                xpToAdd -= currLvlXpReq - currXp;
            }
            UpdateBarValues(currLvl, currXp, currLvlXpReq);
            if (currXp >= currLvlXpReq)
            {
                LevelUp();
            }
        }
    }

    private void LevelUp()
    {
        animator.SetTrigger(levelUpHash);
    }

    private void UpgradeLevel()
    {
        currXp = 0f;
        currLvl++;
        // The old and new level numbers passed to the screen are currLvl - 1 and currLvl.
        currLvlXpReq = Singleton<XPManager>.GetInstance().GetLevelXPNeeded(currLvl);
        UpdateBarValues(currLvl, currXp, currLvlXpReq);
        StickerPack stickerPack = Singleton<XPManager>.GetInstance().ConsumeLevelup();
        Leveling = true;
        // Without a pack no screen opens, and Leveling clears at once.
        if (stickerPack != null)
        {
            Singleton<UIWidgetMaker>.GetInstance().MakeLevelUpScreen(currLvl - 1, currLvl, stickerPack, LvlUpReady);
        }
        else
        {
            LvlUpReady();
        }
        animator.SetTrigger(levelUpDoneHash);
    }

    private void LvlUpReady()
    {
        Leveling = false;
    }

    /// <summary>
    /// Both queries include queued XP, so they describe where the bar will end, not where it is
    /// drawn. For example, 80 filled plus 30 queued against 100 is ready, with -10 still required.
    /// </summary>
    public bool ReadyToLvlUp()
    {
        return currXp + xpToAdd >= currLvlXpReq;
    }

    public float GetReqXpToLvlUp()
    {
        return currLvlXpReq - (currXp + xpToAdd);
    }

    private void UpdateBarValues(int lvl, float current, float final)
    {
        float fillAmount = current / final;
        fillImage.fillAmount = fillAmount;
        levelLabel.text = lvl.ToString();
        // Current XP is floored, so 99.7 shows as 99.
        xpLabel.text = BuildXpBarText(Mathf.FloorToInt(current), (int)final);
    }

    private void OnStartReplay()
    {
        playing = true;
        Show(visible: false);
    }

    private void OnGameOver()
    {
        playing = false;
        Show(visible: true);
    }

    private void OnPopUpUpgradeScreenOpen(string screenName, GameObject screen)
    {
        if (screenName == UPGRADE_SCREEN_NAME)
        {
            upgrading = true;
        }
    }

    private void OnPopUpUpgradeScreenClose(string screenName, GameObject screen)
    {
        if (screenName == UPGRADE_SCREEN_NAME)
        {
            upgrading = false;
        }
    }

    /// <summary>
    /// Reuses one builder to produce text such as "45/100".
    /// </summary>
    private string BuildXpBarText(int a, int b)
    {
        if (_sb == null)
        {
            _sb = new StringBuilder();
        }
        _sb.Remove(0, _sb.Length);
        _sb.Append(a);
        _sb.Append("/");
        _sb.Append(b);
        return _sb.ToString();
    }
}
