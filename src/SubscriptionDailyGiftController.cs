/*
 * Shows the subscription daily gift screen when the main menu situation runs. A coroutine Start
 * first waits for the services and then for the store to be ready. It then fetches the daily entry
 * by GIFT_ID and registers as a MainMenu listener. On each Run, ShowScreen decides whether to
 * build the reward screen. Either way the situation callback is passed on, either directly or
 * through the screen.
 */
using TaldeDex;
using System.Collections;
using UnityEngine;

public class SubscriptionDailyGiftController : MonoBehaviour, ISituationListener
{
    private const string GIFT_ID = "daily_suscription_gift";

    private TaldeDex.IStore store;
    private TaldeDex.IGameDaily dailyGift;
    private SubscriptionDailyGiftScreen currentScreen;
    private bool intiReady;
    /// <summary>
    /// This value is reported to SituationManager through GetPriority.
    /// </summary>
    private const int PRIORITY = 60;
    private const SituationManager.Situations SITUATION = SituationManager.Situations.MainMenu;

    /// <summary>
    /// The daily reward amounts are tunable game design params. Because they are static, one set of
    /// values is shared by every instance.
    /// </summary>
    [GameDesignParam("SUBSCRIPTION")]
    public static int dailyCoins = 0;

    [GameDesignParam("SUBSCRIPTION")]
    public static int dailyGems = 100;

    [GameDesignParam("SUBSCRIPTION")]
    public static int dailyFreePacks = 0;

    [GameDesignParam("SUBSCRIPTION")]
    public static int dailyFriendPacks = 0;

    [GameDesignParam("SUBSCRIPTION")]
    public static int dailyRegularPacks = 0;

    [GameDesignParam("SUBSCRIPTION")]
    public static int dailySpecialPacks = 0;

    [GameDesignParam("SUBSCRIPTION")]
    public static int dailyMagicPacks = 0;

    [GameDesignParam("SUBSCRIPTION")]
    public static int dailyUltraPacks = 0;

    [GameDesignParam("SUBSCRIPTION")]
    public static int dailyTNTPacks = 1;

    [GameDesignParam("SUBSCRIPTION")]
    public static int dailyJumboPacks = 0;

    [GameDesignParam("SUBSCRIPTION")]
    public static int dailyPackOfPacks = 0;

    /// <summary>
    /// The static constructor runs once, before the class is first used. It hands this type to
    /// RemoteGameDesign so that its static params are processed.
    /// </summary>
    static SubscriptionDailyGiftController()
    {
        RemoteGameDesign.ProcessStaticParams(typeof(SubscriptionDailyGiftController));
    }

    /// <summary>
    /// Unity runs an IEnumerator Start as a coroutine, and each yield of null waits one frame. The
    /// listener is registered only after both readiness loops and the GetDaily fetch, so Run cannot
    /// be called before dailyGift is assigned.
    /// </summary>
    private IEnumerator Start()
    {
        while (!Services.FullInitReady())
        {
            yield return null;
        }

        Services services = Services.GetInstance();
        this.store = services.GetStore();

        while (!this.store.IsReady())
        {
            yield return null;
        }

        this.dailyGift = this.store.GetDaily(GIFT_ID);

        this.intiReady = true;

        Singleton<SituationManager>.GetInstance().RegisterListener(SituationManager.Situations.MainMenu, this);
    }

    /// <summary>
    /// All four conditions must hold: a daily entry exists, the player is subscribed, the daily has
    /// a reward, and the main tutorial checkpoint was reached. If any one fails, the screen is
    /// skipped.
    /// </summary>
    bool ShowScreen()
    {
        if (dailyGift == null)
        {
            return false;
        }
        if (!Singleton<SubscriptionManager>.GetInstance().IsSubscribed())
        {
            return false;
        }
        if (!dailyGift.HaveReward())
        {
            return false;
        }
        if (!Singleton<TutorialManager>.GetInstance().WasItReachedCheckpoint("MainTutoCompleted"))
        {
            return false;
        }

        return true;
    }

    /// <summary>
    /// When the screen is shown, the callback is not called here but handed to the screen maker, so
    /// the situation flow continues only when that delegate is invoked.
    /// </summary>
    void ISituationListener.Run(SituationManager.Situations situation, System.Action<SituationManager.Situations, ISituationListener> callback)
    {
        if (ShowScreen())
        {
            Singleton<UIWidgetMaker>.GetInstance().MakeSubscriptionRewardScreen(dailyGift, delegate { callback(SituationManager.Situations.MainMenu, this); });
        }
        else
        {
            callback(SituationManager.Situations.MainMenu, this);
        }
    }

    int ISituationListener.GetPriority()
    {
        return PRIORITY;
    }
}
