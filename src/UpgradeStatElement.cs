/*
 * Drives one stat-upgrade row for the currently selected floyd: it shows the level, value,
 * progress bar and price, and runs the purchase when the button is tapped. BuyUpgradeStat sets a
 * static guard shared by all rows and hands the sku to Buy. Buy either shows an exchange dialog or
 * buys directly, and the purchase callbacks clear the in-flight handler. On success
 * UpgradeStatLevel raises the level, grants XP, sends analytics and waits for pending level-ups
 * before it releases the guard. UpdateInterface uses the Animator cached in Start, so Start must
 * have run first.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TaldeDex;

[RequireComponent(typeof(Animator))]
public class UpgradeStatElement : MonoBehaviour
{
    const string SCREEN_NAME_FORMAT = "Upgrade:{0}";
    const string SCREEN_ACTION_FORMAT = "UpgradeType:{0}";
    const string SCREEN_LABEL_FORMAT = "UpgradeLevel:{0}";

    [SerializeField]
    private AvatarStats.Stat stat;

    [SerializeField]
    private Text statLvlLavel;

    [SerializeField]
    private Text statValueLabel;

    [SerializeField]
    private Text[] priceLavels;

    [SerializeField]
    private GameObject coinsRoot;

    [SerializeField]
    private GameObject gemsRoot;

    [SerializeField]
    private Button button;

    [SerializeField]
    private Image progressFill;

    [SerializeField]
    private float animatorOffset = 0.3f;

    /// <summary>
    /// Set by UpdateInterface from the price currency. It is true only for "coins" and chooses
    /// which price root is visible.
    /// </summary>
    private bool withCoins;
    private const string BUY_ERROR_MESSAGE = "BUY_ERROR_MESSAGE";
    /// <summary>
    /// Non-null while a purchase is in flight, so Buy ignores new requests. It is cleared by either
    /// purchase callback or by a declined exchange dialog.
    /// </summary>
    private BuyProductHandler productBuyer;

    [SerializeField]
    private string pruchaseSfxId = "ui_purchase";

    private static int offsetHash = Animator.StringToHash("Offset");
    private static int maxLvlHash = Animator.StringToHash("MaxLvl");
    private static int upgradeLvlHash = Animator.StringToHash("Upgrade");

    /// <summary>
    /// Static, so only one row in the whole screen can be upgrading at a time. It is released when
    /// UpgradeStatLevel finishes, when the purchase fails or when the dialog is declined.
    /// </summary>
    private static UpgradeStatElement workingUpgradeStatElement = null;
    private static int upgradeStatTrigger = Animator.StringToHash("OnLevelUpStat");

    private Animator animator;

    /// <summary>
    /// Sum of XP still being animated by running SpawnXP coroutines. currentLevelCompleted counts
    /// it toward the XP needed for the next level.
    /// </summary>
    private int tempXp;

    void Start()
    {
        animator = GetComponent<Animator>();
        animator.SetFloat(offsetHash, animatorOffset);
        UpdateInterface();
    }

    IEnumerator UpgradeStatLevel()
    {
        // During the main tutorial, before its completion checkpoint, an upgrade fires the
        // tutorial's level-up-stat trigger.
        if (TutorialManager.GetInstance() != null && !TutorialManager.GetInstance().WasItReachedCheckpoint("MainTutoCompleted"))
        {
            TutorialManager.GetInstance().SetTrigger(upgradeStatTrigger);
        }
        AvatarSpawner.FloydKind floydKind = FloydSelector.GetInstance().currentSelected.floyd;
        int statLvl = AvatarStats.GetInstance().GetStatLevel(stat, floydKind);
        int maxLvl = AvatarStats.GetInstance().GetMaxLevel(stat, floydKind);

        // The reward is the XP value of the level being bought, one above the current level.
        int xpOffset = AvatarStats.GetInstance().GetXp(stat, floydKind, statLvl + 1);

        // Uses the level before the upgrade, plus a small 0.04 lead. For example, level 3 of 10
        // gives 0.34.
        float statProgress = (float)statLvl / (float)maxLvl;
        statProgress += 0.04f;
        progressFill.fillAmount = statProgress;

        // XP is granted before the max-level check, so it is also granted when the stat is already
        // at its maximum.
        XPManager.GetInstance().GainXp(xpOffset);

        if (statLvl < maxLvl)
        {
            //SEND ANALYTICS EVENTs
            int spent = Mathf.RoundToInt((float)AvatarStats.GetInstance().GetPrice(stat, floydKind));
            string floydIdLower = FloydSelector.GetInstance().currentSelected.id;
            // Upper-cases only the first character of the id, so "bob" becomes "Bob". The id must
            // be non-empty.
            floydIdLower = char.ToUpper(floydIdLower[0]) + floydIdLower.Substring(1);
            string screenName = string.Format(SCREEN_NAME_FORMAT, floydIdLower);
            string actionString = string.Format(SCREEN_ACTION_FORMAT, stat.ToString());
            // The analytics label records the level before the upgrade.
            string actionValueString = string.Format(SCREEN_LABEL_FORMAT, statLvl.ToString());

            AvatarStats.GetInstance().SetStatLevel(stat, floydKind, statLvl + 1);
            animator.SetTrigger(upgradeLvlHash);
			Services.GetInstance().GetAnalytics().SendEvent(screenName, actionString, actionValueString, spent);
        }

        GetComponentInParent<UpgradeScreen>().UpdateRankingStat();

        // The XP animation is started without waiting for it. Only the level-up wait below holds
        // the coroutine open.
        StartCoroutine(SpawnXP(button.transform.position, xpOffset));
        yield return StartCoroutine(WaitForLevelUp());

        // The guard is released only after all level-ups have played, so other rows stay blocked
        // until then.
        workingUpgradeStatElement = null;
    }

    IEnumerator SpawnXP(Vector3 worldPos, int xp)
    {
        tempXp += xp;

        float dur = UIWidgetMaker.GetInstance().MakeXpItemsFromUI(xp, worldPos);
        // Waits in real time, so the XP stays counted for the whole animation even when timeScale
        // is changed.
        yield return new WaitForSecondsRealtime(dur);

        tempXp -= xp;
    }

    bool currentLevelCompleted
    {
        get
        {
            float requiredXp = PlayerExp.GetInstance().GetReqXpToLvlUp();
            // True when the XP still in flight alone covers the requirement. For example, a
            // requirement of 100 with a tempXp of 120 gives true.
            bool lvlCompleted = ((requiredXp - tempXp) <= 0);
            return lvlCompleted;
        }
    }

    IEnumerator WaitForLevelUp()
    {
        // Keeps waiting while XPManager reports a level-up or while the pending XP would complete
        // the level.
        while (XPManager.GetInstance().HaveLevelup() || currentLevelCompleted)
        {
            yield return null;
            // Lets each level-up sequence finish before the outer condition is checked again.
            while (PlayerExp.GetInstance().Leveling || PlayerExp.GetInstance().ReadyToLvlUp())
            {
                yield return null;
            }           
        }
    }

    public void UpdateInterface()
    {
        AvatarSpawner.FloydKind floydKind = FloydSelector.GetInstance().currentSelected.floyd;
        AvatarStats avatarStats = AvatarStats.GetInstance();

        int statLvl = avatarStats.GetStatLevel(stat, floydKind);
        int maxLvl = avatarStats.GetMaxLevel(stat, floydKind);
        float statValue = avatarStats.GetStatValue(stat, floydKind, statLvl);

        // Progress here uses the stored level, so it reflects the upgrade once one has been
        // applied.
        float progress = (float)statLvl / (float)maxLvl;
        progress += 0.04f;
        progressFill.fillAmount = progress;

        // The MaxLvl bool lets the Animator show the maxed-out state once the level reaches the
        // maximum.
        animator.SetBool(maxLvlHash, statLvl >= maxLvl);
        if (statLvlLavel != null) 
        {
            statLvlLavel.text = statLvl.ToString();
        }
        if(statValueLabel != null)
        {
            statValueLabel.text = Mathf.RoundToInt(statValue).ToString();
        }

        string currency = "-1";
        string price = "-1";
        // The "-1" defaults are overwritten by the out parameters.
        avatarStats.GetPriceAndCurrency(stat, floydKind, out currency, out price);
        withCoins = currency == "coins";

        coinsRoot.SetActive(withCoins);
        gemsRoot.SetActive(!withCoins);
        // Every price label shows the same price text.
        for (int i = 0; i < priceLavels.Length; i++)
        {
            priceLavels[i].text = price;
        }
    }

    public void BuyUpgradeStat()
    {
        // Taps are ignored while any row is upgrading.
        if (workingUpgradeStatElement != null) return;

        workingUpgradeStatElement = this;
        AvatarSpawner.FloydKind floydKind = FloydSelector.GetInstance().currentSelected.floyd;

        AvatarStatData statData = AvatarStats.GetInstance().GetAvatarStatData(stat, floydKind);
        string sku = statData.GetSku();

        Buy(sku, floydKind);
    }

    private void Buy(string sku, AvatarSpawner.FloydKind floyd)
    {
        if (productBuyer != null) return;

        if(string.IsNullOrEmpty(sku))
        {
            OnPurchaseSuccess(sku);
            return;
        }

        productBuyer = new BuyProductHandler(sku, OnPurchaseSuccess, OnPurchaseFailed);
        // Currency animation runs from this row's button to its parent's position.
        productBuyer.SetCurrencyExchangeAnimation(button.transform.position, transform.parent.position);

        // Exchange needed: a positive gemsGainCount opens a gems or plutonium dialog, depending on
        // the currency. Otherwise a not-enough-coins dialog opens. Every branch resumes in
        // DialogCallbackExchange.
        if (productBuyer.currencyExchangeRequired)
        {
            if (productBuyer.gemsGainCount > 0)
            {
                if (productBuyer.currency == "gems")
                {
                    UIWidgetMaker.GetInstance().MakeBuyGemsDialog(DialogCallbackExchange,
                        productBuyer.gemsGainCount,
                        productBuyer.monyDisplayPrice,
                        false);
                }
                else
                {
                    UIWidgetMaker.GetInstance().MakeNotEnoughPlutoniumDialog(DialogCallbackExchange,
                        productBuyer.gemsGainCount,
                        productBuyer.monyDisplayPrice,
                        false);
                }

            }
            else
            {
                UIWidgetMaker.GetInstance().MakeNotEnoughCoinsDialog(DialogCallbackExchange,
                                                    productBuyer.gemsPrice,
                                                    productBuyer.coinsGainCount,
                                                    false);
            }
        }
        else
        {
            // No exchange needed, so it buys at once. The result arrives through OnPurchaseSuccess
            // or OnPurchaseFailed.
            productBuyer.Buy();
        }
    }

    void DialogCallbackExchange(DialogController.ExitState state, string inputString)
    {
        // Only the Ok exit confirms. Any other exit drops both guards and opens the shop.
        if (state == DialogController.ExitState.Ok)
        {
            // Continues with the same handler, so its callbacks still match workingSku.
            productBuyer.Buy();
        }
        else
        {
            productBuyer = null;
            workingUpgradeStatElement = null;
            //Show Shop
            UIWidgetMaker.GetInstance().MakeShopScreen();

        }
    }

    void OnPurchaseFailed(string sku)
    {
        // Results for other skus, or arriving after the handler was cleared, are ignored.
        if (productBuyer == null || sku != productBuyer.workingSku) return;

        productBuyer = null;

        workingUpgradeStatElement = null;
    }

    void OnPurchaseSuccess(string sku)
    {
        if (productBuyer == null || sku != productBuyer.workingSku)
        {
            return;
        }
        // Only the handler is cleared here. The static guard stays set until UpgradeStatLevel
        // ends.
        productBuyer = null;

        // Buying the Runs stat also resets the selected floyd's game timer through the store.
        if (stat == AvatarStats.Stat.Runs)
            ResetRuns();

        AkSoundEngine.PostEvent(pruchaseSfxId, gameObject);

        StartCoroutine(UpgradeStatLevel());
    }

    /// <summary>
    /// Resets the game timer of the currently selected floyd
    /// </summary>
    void ResetRuns()
    {
        IGameTimer timer = FloydSelector.GetInstance().currentSelected.timer;
        IStore store = Services.GetInstance().GetStore();
        store.ResetGameTimer(timer);
    }
}
