/*
 * Shows one mission card on the missions screen and lets the player claim it once it is completed
 * or pay to skip it. Initialize binds a mission and its owning MissionsScreen and fills the price,
 * reward and description labels. After that, Update copies the mission's completion and progress
 * into the UI each frame until a skip succeeds. Skip either buys the skip product directly or,
 * when coins are short, runs a coin-exchange loop (optionally after buying a gem pack) that ends
 * by calling Skip again. Purchases are followed through PlatformServices success and failure
 * events, which PrepareTransaction subscribes and FinishTransaction removes.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using TaldeDex;
using UnityEngine;
using UnityEngine.UI;

public class MissionScreenItem : MonoBehaviour
{
    /// <summary>
    /// The skip product name is prefix + difficulty + suffix. For an Easy mission that gives
    /// "skipEasyMissionSKU", which is passed to StoreParams.GetSKU.
    /// </summary>
    private const string SKU_SKIP_ID_PREFIX = "skip";
    private const string SKU_ID_SUFFIX = "MissionSKU";
    private const string CURRENCY_GEMS = "gems";
    /// <summary>
    /// Product bought with gems to get coins; each purchase of it counts as one exchange in the
    /// skip flow.
    /// </summary>
    private const string EXCHANGE_CURRENCY_SKU = "ingame.coins1";
    private const string SHOP_NOT_ENOUGH_COINS_EXCHANGE_GEMS_ID = "SHOP_NOT_ENOUGH_COINS_EXCHANGE_GEMS";
    private const string YES_OPTION_ID = "YES_OPTION";
    private const string NO_OPTION_ID = "NO_OPTION";
    
    /// <summary>
    /// Animator parameter hashes are computed once and shared by every instance.
    /// </summary>
    private static int exitHash = Animator.StringToHash("Exit");
    private static int skipIntroHash = Animator.StringToHash("SkipIntro");

    /// <summary>
    /// When false, any coin or gem shortfall in Skip opens the shop screen instead of a
    /// confirmation dialog.
    /// </summary>
    [SerializeField] private bool showStoreDialog;

    [Space] [SerializeField] private GameObject inProgressRoot;
    [SerializeField] private GameObject completedRoot;
    [SerializeField] private GameObject skipButton;

    [Space] [SerializeField] private Image progressBar;
    [SerializeField] private Text progressLabel;
    [SerializeField] private Text[] descriptionLabels;

    [SerializeField] private Text skipPriceLabel;

    [SerializeField] private Text rewardInProgressLabel;

    [SerializeField] private Text rewardCompleteLabel;

    private Mission mission;

    private MissionsScreen missionScreen;

    private string missionDifficultyString;

    private string skipSku;
    private string rewardSku;

    /// <summary>
    /// Produces labels such as "3 / 10" from Progress and Final.
    /// </summary>
    private string PROGRESS_FORMAT = "{0} / {1}";

    private string dialogText;

    private UIWidgetMaker widgetMaker;
    private string currentSku = string.Empty;
    /// <summary>
    /// Sku of the purchase in flight; Success and Fail ignore store events for any other sku.
    /// </summary>
    private string transactionSku;

    [SerializeField] private float zOffset = -50f;

    [Space]
    [SerializeField] private float barLoweringSpeed = 2f;

    /// <summary>
    /// Set after a successful skip; from then on Update stops syncing with the mission and only
    /// drains the progress bar.
    /// </summary>
    bool skiped = false;

    /// <summary>
    /// Start at -1 so the first Update after Initialize always rewrites the progress label and bar.
    /// </summary>
    int catchedFinal = -1;
    int catchedProgress = -1;

    TaldeDex.Services services;

    Animator completedAnimator;
    Animator inProgressAnimator;

    /// <summary>
    /// neededExchanges is set in Skip; exchangedTimes and gainedCurrency accumulate per finished
    /// exchange in ExchangedCurrency and are reset when a new exchange run starts.
    /// </summary>
    int neededExchanges = 0;
    int exchangedTimes = 0;
    int gainedCurrency = 0;

    /// <summary>
    /// Zero tells DialogCallbackExchange that gems already suffice and it can exchange directly; a
    /// positive value means it must first buy the skuPlutonium pack.
    /// </summary>
    int amountOfPlutoNeeded = 0;
    string skuPlutonium = "gemsPack1";
    /// <summary>
    /// Skip price in coins, taken from the skip listing; it is also the numeric value of the
    /// no-coins analytics events.
    /// </summary>
    int coinsPrice = -1;

    private void Awake()
    {
        // Cached here because Initialize, Claim and Success use these animators right away.
        completedAnimator = completedRoot.GetComponent<Animator>();
        inProgressAnimator = inProgressRoot.GetComponent<Animator>();
    }

    void Start()
    {
        services = TaldeDex.Services.GetInstance();
    }

    private void Update()
    {
        if (mission != null && !skiped)
        {
            // Toggles only on change, so the skip button's availability is rechecked only when the
            // card switches to in-progress.
            if (inProgressRoot.activeSelf != !mission.Completed)
            {
                inProgressRoot.SetActive(!mission.Completed);
                if (!mission.Completed)
                {
                    skipButton.SetActive(MissionManager.GetInstance().CanSkipMission(mission));
                }
            }

            if (completedRoot.activeSelf != mission.Completed)
            {
                completedRoot.SetActive(mission.Completed);
            }

            // Rewrites the label and bar only when progress or target changed since the last
            // frame.
            if (mission.Progress != catchedProgress || catchedFinal != mission.Final)
            {
                catchedFinal = mission.Final;
                catchedProgress = mission.Progress;
                progressLabel.text = string.Format(PROGRESS_FORMAT, mission.Progress, mission.Final);
                progressBar.fillAmount = mission.NormalizedProgress;
            }
        }

        if (skiped)
        {
            // Uses unscaled time, so the bar drains even when the game is paused. With
            // barLoweringSpeed 2, a full bar empties in 0.5 seconds.
            progressBar.fillAmount -= barLoweringSpeed * Time.unscaledDeltaTime;
        }
    }

    public void Initialize(Mission mission, MissionsScreen missionScreen, bool introAnimation)
    {
        this.mission = mission;
        this.missionScreen = missionScreen;
        missionDifficultyString = GetMissionDifficultyString(mission.Difficulty);

        widgetMaker = UIWidgetMaker.GetInstance();

        // Builds the skip sku from the difficulty text; GetMissionDifficultyString supplies the
        // middle part.
        skipSku = StoreParams.GetSKU(string.Format("{0}{1}{2}", SKU_SKIP_ID_PREFIX, missionDifficultyString, SKU_ID_SUFFIX));
        skipPriceLabel.text = missionScreen.store.GetProductListing(skipSku).displayPrice;

        rewardSku = mission.GetRewardSku();

        // Reward amount is the gain count of the mission's reward product; both roots show the
        // same text.
        rewardInProgressLabel.text = missionScreen.store.GetProductListing(rewardSku).gainCount.ToString();
        rewardCompleteLabel.text = rewardInProgressLabel.text;

        string desc = TaldeDex.Services.GetInstance().GetI18NSupport().LocalizeString(mission.DescriptionId);
        // AddVariables fills mission-specific values into the localized description.
        desc = mission.AddVariables(desc);

        for (int i = 0; i < descriptionLabels.Length; i++)
        {
            descriptionLabels[i].text = desc;
        }

        // Clears any previous skip state and the progress caches so a reused card redraws fully.
        skiped = false;

        catchedFinal = -1;
        catchedProgress = -1;

        // Calls Update now so the right root is already active or inactive before choosing which
        // animator receives SkipIntro.
        Update();

        if (completedRoot.activeSelf)
        {
            // SkipIntro is the inverse of introAnimation. Cards created when the screen opens pass
            // false and appear without an intro; replacements after a claim or skip pass true.
            completedAnimator.SetBool(skipIntroHash, !introAnimation);
        }

        if (inProgressRoot.activeSelf)
        {
            inProgressAnimator.SetBool(skipIntroHash, !introAnimation);
        }
    }

    /// <summary>
    /// Maps a difficulty to the text used in the skip sku. Any other value gives an empty string,
    /// producing "skipMissionSKU".
    /// </summary>
    public string GetMissionDifficultyString(MissionDifficulty difficulty)
    {
        switch (difficulty)
        {
            case MissionDifficulty.Easy:
                return "Easy";

            case MissionDifficulty.Medium:
                return "Medium";

            case MissionDifficulty.Hard:
                return "Hard";

            default :
                return String.Empty;
        }
    }

    /// <summary>
    /// Polled each frame by MissionsScreen while it waits to replace this card. Checks the
    /// completed root first, then the in-progress root, and returns true once layer 0's current
    /// state has played through once (normalizedTime above 1).
    /// </summary>
    public bool AnimationCompleted()
    {
        Animator currentAnimator = null;

        if (completedRoot.activeSelf)
        {
            currentAnimator = completedAnimator;
        }
        else if (inProgressRoot.activeSelf)
        {
            currentAnimator = inProgressAnimator;
        }

        return currentAnimator.GetCurrentAnimatorStateInfo(0).normalizedTime > 1;
    }

    /// <summary>
    /// Does nothing unless the mission is completed.
    /// </summary>
    public void Claim()
    {
        if (!mission.Completed)
        {
            return;
        }

        completedAnimator.SetTrigger(exitHash);
        // Update(0) makes the animator evaluate the Exit trigger immediately, before
        // MissionsScreen starts polling AnimationCompleted.
        completedAnimator.Update(0);
        missionScreen.Claim(this);
    }

    /// <summary>
    /// Returns the first pack, in list order, whose gain count covers the needed gems. For example,
    /// needing 120 when pack1 gives 100 and pack2 gives 250 picks gemsPack2. If no pack covers the
    /// amount, it logs a warning and returns the last pack.
    /// </summary>
    private string getGemsPackSku(int pluto)
    {
        string[] packsSkus = new string[] { "gemsPack1", "gemsPack2", "gemsPack3", "gemsPack4", "gemsPack5" };

        for (int i = 0; i < packsSkus.Length; i++)
        {
            if (TaldeDex.Services.GetInstance().GetStore().GetProductListing(StoreParams.GetSKU(packsSkus[i])).gainCount >= pluto)
                return packsSkus[i];
        }

        Log.w("Something weird happened, there's no Plutonium pack that can be used to convert it to coins.");

        return packsSkus[packsSkus.Length - 1];
    }

    /// <summary>
    /// Ignored for completed missions. Either buys the skip at once or starts the coin-exchange
    /// path; after a finished exchange run, WaitForAnimSkip calls this method again.
    /// </summary>
    public void Skip()
    {
        if (mission.Completed)
        {
            return;
        }
        // Saves currency before any purchase starts.
        EventDispatcher.SaveCurrency();

        currentSku = skipSku;

        // Enough coins: shows the waiting screen, subscribes to purchase results, then starts the
        // purchase. Success finishes the skip.
        if (missionScreen.store.CanPurchase(currentSku))
        {
            widgetMaker.MakeWaitingScreen();
            PrepareTransaction(currentSku);
            missionScreen.store.StartPurchase(currentSku);
        }

        else
        {
            //calculate the amount of pluto needed
            TaldeDex.ProductListing skipProductListing = missionScreen.store.GetProductListing(skipSku);

            coinsPrice = (int)skipProductListing.price;

            // Coin shortfall. For example, a skip price of 350 with 100 coins in the bag gives
            // 250.
            int amountOfCoinsNeeded = coinsPrice - CoinBag.CurrentCoinBag.GetCoins();

            currentSku = EXCHANGE_CURRENCY_SKU;

            ProductListing coinsProductListing = missionScreen.store.GetProductListing(currentSku);

            // Exchanges needed, rounded up. For example, a shortfall of 250 with 100 coins per
            // exchange gives ceil(2.5) = 3.
            neededExchanges = Mathf.CeilToInt((float)amountOfCoinsNeeded / coinsProductListing.gainCount);

            // Enough gems to pay for every exchange, for example 3 × 10 gems = 30.
            if (GemBag.CurrentGemBag.GetGems() >= neededExchanges * (int)coinsProductListing.price)
            {
                if (showStoreDialog)
                {
                    amountOfPlutoNeeded = 0;
                    dialogText = services.GetI18NSupport().LocalizeString(SHOP_NOT_ENOUGH_COINS_EXCHANGE_GEMS_ID);
                    // The dialog shows the total gems spent and the total coins gained across all
                    // exchanges.
                    dialogText = string.Format(dialogText, coinsProductListing.price * neededExchanges, coinsProductListing.gainCount * neededExchanges);
                    string positiveLabel = services.GetI18NSupport().LocalizeString(YES_OPTION_ID);
                    string negativeLabel = services.GetI18NSupport().LocalizeString(NO_OPTION_ID);
                    SendNoCoinsEvent(false, true, "SkipMission_" + mission.Difficulty.ToString());
                    widgetMaker.MakeDialog(dialogText, positiveLabel, negativeLabel, DialogCallbackExchange);
                }
                else
                {
                    widgetMaker.MakeShopScreen(0);
                }
            }
            else
            {
                if (showStoreDialog)
                {
                    // Gem shortfall. For example, 30 gems needed with 12 held gives 18. That
                    // amount picks the gem pack to offer.
                    amountOfPlutoNeeded = neededExchanges * (int)coinsProductListing.price - GemBag.CurrentGemBag.GetGems();
                    skuPlutonium = getGemsPackSku(amountOfPlutoNeeded);
                    ProductListing prod = TaldeDex.Services.GetInstance().GetStore().GetProductListing(StoreParams.GetSKU(skuPlutonium));

                    SendNoCoinsEvent(false, false, "SkipMission_" + mission.Difficulty.ToString());

                    // Shows the chosen pack's gain and price. Its answer goes to the same
                    // callback, which sees amountOfPlutoNeeded > 0 and buys the pack first.
                    widgetMaker.MakeNotEnoughPlutoniumDialog(DialogCallbackExchange, prod.gainCount, prod.displayPrice);
                }
                else
                {
                    widgetMaker.MakeShopScreen(0);
                }
            }
        }
    }

    /// <summary>
    /// The action separates "popup shown" from "transaction accepted"; the value is the skip's coin
    /// price.
    /// </summary>
    private void SendNoCoinsEvent(bool transactionDone, bool havePlutonium, string source)
    {
        string action = transactionDone ? "NoCoinsPopUpTransaction" : "NoCoinsPopUpShown";
        string valueA = "Plutonium:" + havePlutonium.ToString();
        string valueB = "NoCoins:" + source;
        services.GetAnalytics().SendEvent(action, valueA, valueB, coinsPrice);
    }

    /// <summary>
    /// Runs after the gem pack purchase succeeds. It resets the exchange counters and starts the
    /// first exchange with currentSku, which Skip set to the exchange sku. It also unlocks the
    /// selection timer locked in DialogCallbackExchange.
    /// </summary>
    private void subBuySuccess(string sku)
    {
        exchangedTimes = 0;
        gainedCurrency = 0;

        PrepareTransaction(currentSku);
        missionScreen.store.StartPurchase(currentSku);

        //Manage timer
        FloydSelector fs = Singleton<FloydSelector>.GetInstance();
        if (fs != null)
            fs.selectionTimer.UnlockTimer();
    }

    /// <summary>
    /// Gem pack purchase failed: removes the waiting screen and unlocks the timer; no exchange is
    /// started.
    /// </summary>
    private void subBuyFailed(string sku)
    {
        widgetMaker.DestroyWaitingScreen();

        //Manage timer
        FloydSelector fs = Singleton<FloydSelector>.GetInstance();
        if (fs != null)
            fs.selectionTimer.UnlockTimer();
    }

    /// <summary>
    /// Ok either buys gems then exchanges, or exchanges directly. Any other answer opens the
    /// shop.
    /// </summary>
    private void DialogCallbackExchange(DialogController.ExitState state, string inputString)
    {
        if (state == DialogController.ExitState.Ok)
        {
            widgetMaker.MakeWaitingScreen();

            if (amountOfPlutoNeeded > 0)
            {
                //Manage timer
                FloydSelector fs = Singleton<FloydSelector>.GetInstance();
                // Locks the selection timer while the external gem purchase runs; subBuySuccess
                // and subBuyFailed unlock it.
                if (fs != null)
                    fs.selectionTimer.LockTimer();

                SendNoCoinsEvent(true, false, "SkipMission_" + mission.Difficulty.ToString());

                BuyCurrency buyPluto = new BuyCurrency(skuPlutonium, gameObject.transform.position, subBuySuccess, subBuyFailed);
                buyPluto.Buy();
            }
            else
            {
                // Gems already suffice, so the counters are reset and the first exchange starts
                // immediately.
                exchangedTimes = 0;
                gainedCurrency = 0;

                SendNoCoinsEvent(true, true, "SkipMission_" + mission.Difficulty.ToString());

                PrepareTransaction(currentSku);
                missionScreen.store.StartPurchase(currentSku);
            }
        }
        else
        {
            widgetMaker.MakeShopScreen(0);
        }
    }

    /// <summary>
    /// Records which sku to accept and subscribes the handlers. Success and Fail both call
    /// FinishTransaction, which removes them, so each purchase subscribes again.
    /// </summary>
    void PrepareTransaction(string sku)
    {
        transactionSku = sku;
        PlatformServices.OnPurchaseSuccess += Success;
        PlatformServices.OnPurchaseFailed += Fail;
    }

    void Success(string sku)
    {
        // The same static events fire for every purchase, so results for other skus are ignored.
        if (!sku.Equals(transactionSku))
        {
            return;
        }

        if (sku == EXCHANGE_CURRENCY_SKU)
        {
            TaldeDex.ProductListing product = missionScreen.store.GetProductListing(sku);

            // Unsubscribes before ExchangedCurrency subscribes again for the next exchange.
            FinishTransaction();

            EventDispatcher.PurchasedCurrency(product.gainType, product.gainCount);
            StartCoroutine(ExchangedCurrency(product.gainCount));
        }
        else
        {
            // The skip itself succeeded. Plays the exit animation, evaluated immediately, and
            // hands the card to MissionsScreen.Skip for replacement.
            inProgressAnimator.SetTrigger(exitHash);
            inProgressAnimator.Update(0);
            missionScreen.Skip(this);

            string missionLabel = string.Format("{0}", "SkipMission:" + mission.Difficulty.ToString());
            string rewardLabel = string.Format("{0}", "Reward:" + mission.MissionId.ToString());
            ProductListing skip = missionScreen.store.GetProductListing(sku);
            long price = (long)skip.price;
            Services.GetInstance().GetAnalytics().SendEvent(
                "Missions",
                missionLabel,
                rewardLabel,
                price);
            // Stops Update from resyncing with the mission and starts draining the bar.
            skiped = true;

            widgetMaker.DestroyWaitingScreen();

            FinishTransaction();
        }
    }

    /// <summary>
    /// Waits one frame, then counts the exchange and saves the gems. It keeps starting exchanges
    /// until neededExchanges is reached, then shows the coin effect and retries the skip. For
    /// example, with 3 needed exchanges the third pass takes the else branch.
    /// </summary>
    private IEnumerator ExchangedCurrency(int gained)
    {
        yield return null;

        exchangedTimes++;
        gainedCurrency += gained;

        GemBag.CurrentGemBag.SaveGemsToStore();

        CoinBag.CurrentCoinBag.ShowCoinsMinusQuantity(gainedCurrency);

        if (exchangedTimes < neededExchanges)
        {
            PrepareTransaction(currentSku);
            missionScreen.store.StartPurchase(currentSku);

            yield break;
        }
        else
        {
            widgetMaker.DestroyWaitingScreen();
            // Returns the coin effect's duration, which is used to delay the retry.
            float dur = UIWidgetMaker.GetInstance().MakeCurrencyItemsFromUI(gainedCurrency, transform.position, UiCurrencyItemsController.CurrencyType.Coins,zOffset);
            gainedCurrency = 0;
            exchangedTimes = 0;

            StartCoroutine(WaitForAnimSkip(dur));
        }
    }

    IEnumerator WaitForAnimSkip(float wait)
    {
        // Waits for the coin effect plus 0.2 seconds of real time before saving currency and
        // calling Skip again.
        yield return new WaitForSecondsRealtime(wait + 0.2f);

        EventDispatcher.SaveCurrency();
        Skip();
    }

    /// <summary>
    /// Only reacts to failures for the tracked sku; it clears the waiting screen and unsubscribes.
    /// </summary>
    private void Fail(string sku)
    {
        if (!sku.Equals(transactionSku))
        {
            return;
        }
        widgetMaker.DestroyWaitingScreen();
        FinishTransaction();
    }

    void FinishTransaction()
    {
        // Notifies listeners that currency was spent, then removes both purchase handlers.
        EventDispatcher.CurrencySpent();

        PlatformServices.OnPurchaseSuccess -= Success;
        PlatformServices.OnPurchaseFailed -= Fail;
    }

    public Mission GetMission()
    {
        return mission;
    }
}
