/*
 * Shows the player's referral rank and animates a progress bar from the friend count last shown
 * here up to BranchReceiver's credit total, granting coins, gems and a rank-up animation for each
 * rank crossed. The static constructor builds per-rank and cumulative XP tables and reward tables,
 * which all rank helpers read, ViralPackSituationMng included. Start fills the labels and bar,
 * then runs UpdateBar, which calls LvlUpFlow for each rank gained and writes progress into a
 * memento registered with persistent storage.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using TaldeDex;

/// <summary>
/// This is the script attached to the reward screen when players invite friends and play with them
/// </summary>
public class ShareGameScreen : ScreenController
{
	const string PAUSE_ALL = "pause_all";
	const string MUSIC_PACK_OPENING_SPECIAL = "music_pack_opening_special";
	const string MUSIC_PACK_SPECIAL_STOP = "music_pack_opening_special_stop";
	const string RESUME_ALL = "resume_all";

	/// <summary>
	/// XP needed to reach RANK 2.
	/// </summary>
	[GameDesignParam("SHAREGAME", Help = "XP needed to reach RANK 2.")]
	public static int XP_NEEDED_RANK_2 = 3;

	/// <summary>
	/// XP needed to reach RANK 3.
	/// </summary>
	[GameDesignParam("SHAREGAME", Help = "XP needed to reach RANK 3.")]
	public static int XP_NEEDED_RANK_3 = 6;

	/// <summary>
	/// XP needed to reach RANK 4.
	/// </summary>
	[GameDesignParam("SHAREGAME", Help = "XP needed to reach RANK 4.")]
	public static int XP_NEEDED_RANK_4 = 15;

	/// <summary>
	/// XP needed to reach RANK 5.
	/// </summary>
	[GameDesignParam("SHAREGAME", Help = "XP needed to reach RANK 5.")]
	public static int XP_NEEDED_RANK_5 = 30;

	/// <summary>
	/// XP needed to reach RANK 6.
	/// </summary>
	[GameDesignParam("SHAREGAME", Help = "XP needed to reach RANK 6.")]
	public static int XP_NEEDED_RANK_6 = 50;

	/// <summary>
	/// XP needed to reach RANK 7.
	/// </summary>
	[GameDesignParam("SHAREGAME", Help = "XP needed to reach RANK 6.")]
	public static int XP_NEEDED_RANK_7 = 100;

	/// <summary>
	/// Reward in coins at rank 2
	/// </summary>
	[GameDesignParam("SHAREGAME", Help = "Reward in coins at rank 2")]
	public static int RANK2_REWARD_COINS = 10000;

	/// <summary>
	/// Reward in gems at rank 2
	/// </summary>
	[GameDesignParam("SHAREGAME", Help = "Reward in gems at rank 2")]
	public static int RANK2_REWARD_GEMS = 50;

	/// <summary>
	/// Reward in coins at rank 3
	/// </summary>
	[GameDesignParam("SHAREGAME", Help = "Reward in coins at rank 3")]
	public static int RANK3_REWARD_COINS = 10000;

	/// <summary>
	/// Reward in gems at rank 3
	/// </summary>
	[GameDesignParam("SHAREGAME", Help = "Reward in gems at rank 3")]
	public static int RANK3_REWARD_GEMS = 50;

	/// <summary>
	/// Reward in coins at rank 4
	/// </summary>
	[GameDesignParam("SHAREGAME", Help = "Reward in coins at rank 4")]
	public static int RANK4_REWARD_COINS = 10000;

	/// <summary>
	/// Reward in gems at rank 4
	/// </summary>
	[GameDesignParam("SHAREGAME", Help = "Reward in gems at rank 4")]
	public static int RANK4_REWARD_GEMS = 50;

	/// <summary>
	/// Reward in coins at rank 5
	/// </summary>
	[GameDesignParam("SHAREGAME", Help = "Reward in coins at rank 5")]
	public static int RANK5_REWARD_COINS = 10000;

	/// <summary>
	/// Reward in gems at rank 5
	/// </summary>
	[GameDesignParam("SHAREGAME", Help = "Reward in gems at rank 5")]
	public static int RANK5_REWARD_GEMS = 50;

	/// <summary>
	/// Reward in coins at rank 6
	/// </summary>
	[GameDesignParam("SHAREGAME", Help = "Reward in coins at rank 6")]
	public static int RANK6_REWARD_COINS = 10000;

	/// <summary>
	/// Reward in gems at rank 6
	/// </summary>
	[GameDesignParam("SHAREGAME", Help = "Reward in gems at rank 6")]
	public static int RANK6_REWARD_GEMS = 50;

	/// <summary>
	/// Reward in coins at rank 7
	/// </summary>
	[GameDesignParam("SHAREGAME", Help = "Reward in coins at rank 7")]
	public static int RANK7_REWARD_COINS = 10000;

	/// <summary>
	/// Reward in gems at rank 7
	/// </summary>
	[GameDesignParam("SHAREGAME", Help = "Reward in gems at rank 7")]
	public static int RANK7_REWARD_GEMS = 50;

	/// <summary>
	/// Indexed by rank minus one, so ranks 1 to 7 use entries 0 to 6.
	/// </summary>
	private static readonly string[] RANKS_TITLE_KEYS = { "SHAREGAME_TITLE_RANK1", "SHAREGAME_TITLE_RANK2", "SHAREGAME_TITLE_RANK3", "SHAREGAME_TITLE_RANK4", "SHAREGAME_TITLE_RANK5", "SHAREGAME_TITLE_RANK6", "SHAREGAME_TITLE_RANK7" };

	[SerializeField]
	private Transform rewardSpawner;

	/// <summary>
	/// Seconds the bar takes to go from start to end value, not counting the pauses for rank-up
	/// animations and reward effects.
	/// </summary>
	[SerializeField]
	private float fillBarDur = 1f;

	[Space]
	[SerializeField]
	private Text packsToOpenPerFriendLabel;
	[SerializeField]
	private Text allInvitedFriendLabel;

	[Space]
	[SerializeField]
	private Image fillBarImage;
	[SerializeField]
	private Animator barAnimator;

	[SerializeField]
	private Text rankLvlLabel;

	[SerializeField]
	private Text barValues;
	[SerializeField]
	private GameObject barValuesRoot;

	[SerializeField]
	private GameObject rankIconRoot;
	[SerializeField]
	private GameObject rankIconMaxacRoot;

	[Space]
	[SerializeField]
	private Text titleLabel;

	#region Rank management

	/// <summary>
	/// Entry 0 is zero and entry i holds the XP needed to go from rank i to rank i+1.
	/// </summary>
	private static int[] xpPerLevel = null;

	/// <summary>
	/// Running sums of xpPerLevel; with the default values this is 0, 3, 9, 24, 54, 104, 204, and
	/// entry i is the total at which rank i+1 is reached.
	/// </summary>
	private static int[] acumulatedXpLevel = null;

	private static int[] rewardsInCoins = null;

	private static int[] reswardsInGems = null;


	static ShareGameScreen()
	{
		// Runs before the tables are built, so they copy whatever the static fields hold after
		// this call; later changes to the fields do not reach the tables.
		TaldeDex.RemoteGameDesign.ProcessStaticParams(typeof(ShareGameScreen));

		xpPerLevel = new int[7];
		xpPerLevel[0] = 0;
		xpPerLevel[1] = XP_NEEDED_RANK_2;
		xpPerLevel[2] = XP_NEEDED_RANK_3;
		xpPerLevel[3] = XP_NEEDED_RANK_4;
		xpPerLevel[4] = XP_NEEDED_RANK_5;
		xpPerLevel[5] = XP_NEEDED_RANK_6;
		xpPerLevel[6] = XP_NEEDED_RANK_7;

		acumulatedXpLevel = new int[xpPerLevel.Length];
		for (int i = 0; i < acumulatedXpLevel.Length; ++i)
		{
			acumulatedXpLevel[i] = xpPerLevel[i];
			if (i > 0)
			{
				acumulatedXpLevel[i] += acumulatedXpLevel[i-1];
			}
		}

		rewardsInCoins = new int[7];
		rewardsInCoins[0] = 0;
		rewardsInCoins[1] = RANK2_REWARD_COINS;
		rewardsInCoins[2] = RANK3_REWARD_COINS;
		rewardsInCoins[3] = RANK4_REWARD_COINS;
		rewardsInCoins[4] = RANK5_REWARD_COINS;
		rewardsInCoins[5] = RANK6_REWARD_COINS;
		rewardsInCoins[6] = RANK7_REWARD_COINS;

		reswardsInGems = new int[7];
		reswardsInGems[0] = 0;
		reswardsInGems[1] = RANK2_REWARD_GEMS;
		reswardsInGems[2] = RANK3_REWARD_GEMS;
		reswardsInGems[3] = RANK4_REWARD_GEMS;
		reswardsInGems[4] = RANK5_REWARD_GEMS;
		reswardsInGems[5] = RANK6_REWARD_GEMS;
		reswardsInGems[6] = RANK7_REWARD_GEMS;
	}

	/// <summary>
	/// Finds the first cumulative threshold above totalXp and interpolates from the previous one.
	/// For 5 XP with the defaults the span is 3 to 9, giving (5 - 3) / 6 = 0.33.
	/// </summary>
	private static float GetLevelPercentage(float totalXp)
	{
		int startLevelXp = 0;
		int finishLevelXp = 0;
		for (int i = 0; i < acumulatedXpLevel.Length; ++i)
		{
			if (totalXp < acumulatedXpLevel[i])
			{
				startLevelXp = (i > 0) ? acumulatedXpLevel[i - 1] : 0;
				finishLevelXp = acumulatedXpLevel[i];
				break;
			}
		}
		
		var aux = totalXp - startLevelXp;
		finishLevelXp = finishLevelXp - startLevelXp;
		
		var ret = aux / finishLevelXp;
		
		return ret;
	}

	/// <summary>
	/// Negative values give 0 and values past the end give the last total; Start passes currentLvl
	/// - 1 to get the XP at which the current rank began.
	/// </summary>
	private static int GetAcumulatedXpRequired(int lvl)
	{
		if (lvl < 0)
		{
			return 0;
		}

		if (lvl >= acumulatedXpLevel.Length)
		{
			return acumulatedXpLevel[acumulatedXpLevel.Length - 1];
		}

		return acumulatedXpLevel[lvl];
	}

	/// <summary>
	/// Returns the index of the first cumulative threshold above xp, a 1-based rank: with the
	/// defaults 0 to 2 gives 1, 3 to 8 gives 2, and 204 or more falls through to 7, the table
	/// length, which callers treat as the top rank.
	/// </summary>
	public static int GetLvlRank(int xp)
	{
		for (int i = 0; i < acumulatedXpLevel.Length; ++i)
		{
			if (xp < acumulatedXpLevel[i])
			{
				return i;
			}
		}
		
		return acumulatedXpLevel.Length;
	}

	/// <summary>
	/// Gives the XP span of the given rank, for example 6 for rank 2, and 0 at or past the top
	/// rank.
	/// </summary>
	public static int GetXpRequired(int lvl)
	{
		if (lvl < xpPerLevel.Length)
		{
			return xpPerLevel[lvl];
		}
		
		return 0;
	}

	/// <summary>
	/// Packs per credited friend equal the rank number itself.
	/// </summary>
	public static int GetPacksCount(int lvl)
	{
		return lvl;
	}

	/// <summary>
	/// Values outside the table give 0 instead of throwing.
	/// </summary>
	public static int GetRewardCoins(int lvl)
	{
		if (lvl < 0 || lvl >= rewardsInCoins.Length)
		{
			return 0;
		}
		
		return rewardsInCoins[lvl];
	}

	public static int GetRewardGems(int lvl)
	{
		if (lvl < 0 || lvl >= reswardsInGems.Length)
		{
			return 0;
		}
		
		return reswardsInGems[lvl];
	}
	#endregion

	/// <summary>
	/// Trigger for the bar's rank-up animation; PlayLevelUpRank waits until LvlUpBarCompleted
	/// reports its end.
	/// </summary>
	private static readonly int levelUpBarHash = Animator.StringToHash("RankLvlUp");
	/// <summary>
	/// Set only in Start; UpdateBar tracks rank locally, so SendShareClickedEvent reports the rank
	/// the screen opened with.
	/// </summary>
	private int currentLvl;
	/// <summary>
	/// Lets OnDestroy release the lock UpdateBar holds if the screen closes mid-animation.
	/// </summary>
	private bool screenLocked = false;
	private bool pausedAudio = false;

	protected override void Start()
	{
		base.Start();
		int invitedFriends = memento.invitedFriends;
		int allInvitedFriends = invitedFriends;
		// Without BranchReceiver both counts match and UpdateBar returns before locking anything.
		if (BranchReceiver.GetInstance() != null)
		{
			allInvitedFriends = BranchReceiver.GetInstance().GetCredits();
		}

		currentLvl = GetLvlRank(invitedFriends);
		rankLvlLabel.text = currentLvl.ToString();

		int reqActionsCount = GetXpRequired(currentLvl);

		// Progress within the current rank: with 5 friends the rank is 2, it began at 3 and spans
		// 6, so this shows 2/6.
		barValues.text = string.Format(BAR_VALUES_FORMAT, invitedFriends - GetAcumulatedXpRequired(currentLvl - 1), reqActionsCount);

		int packsCount = GetPacksCount(currentLvl);
		packsToOpenPerFriendLabel.text = packsCount.ToString();
		allInvitedFriendLabel.text = allInvitedFriends.ToString();


		var barValue = GetLevelPercentage(invitedFriends);
		fillBarImage.fillAmount = barValue;

		// Rank 7, the table length, is the top; the progress numbers and rank icon give way to the
		// top-rank icon.
		bool maxRank = currentLvl >= rewardsInCoins.Length;

		barValuesRoot.SetActive(!maxRank);
		rankIconRoot.SetActive(!maxRank);
		rankIconMaxacRoot.SetActive(maxRank);

		titleLabel.text = Services.GetInstance().GetI18NSupport().LocalizeString(RANKS_TITLE_KEYS[currentLvl - 1]);

		StartCoroutine(UpdateBar(invitedFriends, allInvitedFriends));

		// Only the first screen to pause increments the counter, and OnDestroy decrements it only
		// when this screen did so.
		if (WwiseSetSwitch.pauseCounter < 1)
		{
			WwiseEventManager.SendSFXEvent(PAUSE_ALL, this.gameObject, false);
			WwiseSetSwitch.pauseCounter++;
			pausedAudio = true;
		}
		
		WwiseEventManager.SendSFXEvent(MUSIC_PACK_OPENING_SPECIAL, this.gameObject, false);
	}

	protected override void OnDestroy()
	{
		// UpdateBar stops along with the screen, so a lock it took would otherwise stay in place.
		if (screenLocked)
		{
			Singleton<UIWidgetMaker>.GetInstance().LockScreen(false, UIWidgetMaker.Order.Last);
		}

		WwiseEventManager.SendSFXEvent(MUSIC_PACK_SPECIAL_STOP, this.gameObject, false);
		if (pausedAudio)
		{
			WwiseEventManager.SendSFXEvent(RESUME_ALL, this.gameObject, false);
			WwiseSetSwitch.pauseCounter--;
			pausedAudio = false;
		}
		
		base.OnDestroy();
	}

	public void ShareGame()
	{
		if (BranchReceiver.GetInstance() != null)
		{
			// Both branches end in OnShareLinkDone, which closes the screen whatever error text it
			// gets.
			BranchReceiver.GetInstance().ShareLink(OnShareLinkDone);
		}
		else
		{
			OnShareLinkDone("BranchReceiver instance == null");
		}
	}

	private void OnShareLinkDone(string error)
	{
		Destroy();
	}
		
	const string PORTAL_OPEN_SFX_EVENT = "env_portal_open";
	const string UI_FLOYD_PASTE = "ui_floyd_paste";

	#region BarFillAnimation
	private const string BAR_VALUES_FORMAT = "{0}/{1}";

	/// <summary>
	/// Advances the shown value frame by frame while the UI is locked, saving each whole value
	/// reached and running the rank-up flow whenever a new rank is entered.
	/// </summary>
	private IEnumerator UpdateBar(float ini, float final)
	{
		if (ini == final)
		{
			yield break;
		}

		var uiWidgetMaker = Singleton<UIWidgetMaker>.GetInstance();

		uiWidgetMaker.LockScreen(true, UIWidgetMaker.Order.Last);

		screenLocked = true;

		WwiseEventManager.SendSFXEvent(PORTAL_OPEN_SFX_EVENT, gameObject, false);

		var curr = ini;
		while (curr < final)
		{
			var currLvl = GetLvlRank((int) curr);
			// The step scales with the whole gap so the fill takes fillBarDur seconds of running
			// frames; a gap of 6 with fillBarDur 1 advances 0.1 in a 1/60 s frame.
			curr += Time.deltaTime * (final - ini) / fillBarDur;

			if (curr > final)
			{
				curr = final;
			}

            // Truncated, so only fully passed friends are saved, and a reopened screen starts its
            // bar from this count.
            memento.invitedFriends = (int)curr;
			
			var newLvl = GetLvlRank((int) curr);

			var reqXp = GetXpRequired(currLvl);
			if (currLvl != newLvl)
			{
				barValues.text = string.Format(BAR_VALUES_FORMAT, reqXp, reqXp);

				Services.GetInstance().GetAnalytics().SendEvent("ViralPack", "ViralPackLevel",
					string.Format("ViralPackLevel:{0}", newLvl), 0);

				WwiseEventManager.SendSFXEvent(UI_FLOYD_PASTE, gameObject, false);

				// A step that crosses several ranks grants the reward of every rank passed.
				for (int lvl = currLvl + 1; lvl <= newLvl; ++lvl)
				{
					yield return StartCoroutine(LvlUpFlow(lvl));
				}

				currLvl = newLvl;
				reqXp = GetXpRequired(currLvl);

				bool maxRank = currLvl >= rewardsInCoins.Length;

				if (currLvl <= rewardsInCoins.Length)
				{
					WwiseEventManager.SendSFXEvent(PORTAL_OPEN_SFX_EVENT, gameObject, false);
				}

				barValuesRoot.SetActive(!maxRank);
				rankIconRoot.SetActive(!maxRank);
				rankIconMaxacRoot.SetActive(maxRank);

				titleLabel.text = Services.GetInstance().GetI18NSupport().LocalizeString(RANKS_TITLE_KEYS[currLvl - 1]);
			}

			var barValue = GetLevelPercentage(curr);
			fillBarImage.fillAmount = barValue;

			// XP within the current rank: at 4.5 in rank 2 this is 4 - 3 = 1, shown as 1/6 with
			// the defaults.
			var fromXp = (currLvl > 0) ? GetAcumulatedXpRequired(currLvl-1) : 0;
			fromXp = (int) curr - fromXp;

			barValues.text = string.Format(BAR_VALUES_FORMAT, fromXp, reqXp);
			yield return null;
		}

		uiWidgetMaker.LockScreen(false, UIWidgetMaker.Order.Last);
		screenLocked = false;
	}

	#endregion
	
	const string UI_SFX_SCREEN_TRANSITION = "ui_sfx_screen_transition";
	const string UI_BUSINESS_MENU = "ui_business_menu";
	/// <summary>
	/// Credits the rank's gems and coins to the store before any yield, so the grant stands even if
	/// the screen closes during the animations, then plays the rank-up and each currency effect in
	/// turn.
	/// </summary>
	private IEnumerator LvlUpFlow(int newLvl)
	{
		int gems = GetRewardGems(newLvl);
		if (gems > 0)
		{
			Services.GetInstance().GetStore().AddVC("gems", gems, "referalLvlUp");
		}

		int coins = GetRewardCoins(newLvl);
		if (coins > 0)
		{
			Services.GetInstance().GetStore().AddVC("coins", coins, "referalLvlUp");
		}

		yield return StartCoroutine(PlayLevelUpRank());

		rankLvlLabel.text = newLvl.ToString();

		int packToOpenPerFriend = GetPacksCount(newLvl);
		packsToOpenPerFriendLabel.text = packToOpenPerFriend.ToString();

		if (gems > 0)
		{
			yield return StartCoroutine(GiveVCReward(gems, UiCurrencyItemsController.CurrencyType.Gems));
		}
		
		if (coins > 0)
		{
			yield return StartCoroutine(GiveVCReward(coins, UiCurrencyItemsController.CurrencyType.Coins));
		}

		if (gems > 0 || coins > 0)
		{
			EventDispatcher.CurrencyBought();
		}
	}
    
	/// <summary>
	/// Refreshes the matching bag from the store, spawns flying currency items at rewardSpawner and
	/// waits the returned duration in unscaled time, so a zero time scale does not stall it.
	/// </summary>
	private IEnumerator GiveVCReward(int amount, UiCurrencyItemsController.CurrencyType currencyType)
	{
		if (amount <= 0)
		{
			yield break;
		}
		
		if (currencyType == UiCurrencyItemsController.CurrencyType.Coins)
		{
			CoinBag.CurrentCoinBag.UpdateCoinsFromStore();
		}
		else
		{
			GemBag.CurrentGemBag.UpdateGemsFromStore();
		}
		var dur = Singleton<UIWidgetMaker>.GetInstance().MakeCurrencyItemsFromUI(amount, rewardSpawner.position, currencyType, 0.0f);
		yield return new WaitForSecondsRealtime(dur);
	}

	/// <summary>
	/// Waits until LvlUpBarCompleted clears the flag; if the animation never calls it, this and
	/// UpdateBar never finish and the screen stays locked.
	/// </summary>
	private IEnumerator PlayLevelUpRank()
	{
		barAnimator.SetTrigger(levelUpBarHash);
		levelingRank = true;
		while (levelingRank)
		{
			yield return null;
		}
	}

	private bool levelingRank = false;
	/// <summary>
	/// This methid is called by a state that represnts the end of the 'Level up' animation
	/// to let the animator controller get back to the Idle state.
	/// </summary>
	public void LvlUpBarCompleted()
	{
		levelingRank = false;
	}

	#region Memento
	private Memento _memento;
	private Memento memento
	{
		get
		{
			if (_memento == null)
			{
				LoadMementoFromStorage();
			}
			return _memento;
		}
	}
	
	const int SAVE_VERSION = 1;
    public const string SAVE_KEY = "SHAREGAMESCREEN";
	/// <summary>
	/// Reuses the stored memento only when its version equals SAVE_VERSION; otherwise a fresh one
	/// with zero friends is registered, so changing the version restarts the bar from zero.
	/// </summary>
	private void LoadMementoFromStorage()
	{
		IPersistentStorage storage = TaldeDex.Services.GetInstance().GetPersistentStorage();
        
		if (storage.HasKey(SAVE_KEY) && storage.GetKeyVersion(SAVE_KEY) == SAVE_VERSION)
		{
			_memento = storage.Load<Memento>(SAVE_KEY, false);
		}
		else
		{
			_memento = new Memento();
			storage.Register(SAVE_KEY, memento, SAVE_VERSION, false);
		}
	}
	
	[System.Serializable]
	public class Memento
	{
		public int invitedFriends;
	}
	#endregion
	
	/// <summary>
	/// Sends the share clicked event around rank.
	/// </summary>
	public void SendShareClickedEvent()
	{
		Services.GetInstance().GetAnalytics().SendEvent("ViralPack", "ViralPackShare", 
			string.Format("ViralPack:{0}", currentLvl), 0);
	}
}
