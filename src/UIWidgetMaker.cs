/*
 * Builds the game's screens, dialogs and reward effects from prefabs assigned in the inspector,
 * parenting each under the layer Transform that its Order selects from groups. Almost every Make
 * method goes through InstantiateInUI and then passes its arguments to the new screen's own
 * controller component. The waiting screen, shop, album and buy-packs screen are kept in fields,
 * so repeated calls reuse the open instance or refuse to make another. A stack of locking panels
 * blocks input on chosen layers. A counter and a force flag decide which camera renders and the
 * canvas render mode, and WorldToUiPosition maps world points onto the canvas.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TaldeDex;

/// <summary>
/// Reached through the Singleton&lt;UIWidgetMaker&gt; base; it relies on groups being set in the
/// inspector and on Start having cached the canvas components.
/// </summary>
public class UIWidgetMaker : Singleton<UIWidgetMaker>
{
    /// <summary>
    /// Each value is used directly as an index into groups, so the numbering matters: First is 0,
    /// Last is 4 and CriticalDialog is 10. groups therefore needs at least 11 entries for every
    /// value to be valid.
    /// </summary>
    public enum Order
    {
        First = 0,
        Goup1,
        Goup2,
        Goup3,
        Last,
        Hints,
        GameNotifications,
        UiFx,
        Block,
        TransitionScreen,
        CriticalDialog,
    }

    /// <summary>
    /// Pairs a prefab with the layer it is created in. The Make methods read both halves, so an
    /// unassigned prefab fails when Instantiate is called.
    /// </summary>
    [System.Serializable]
    public struct WidgetUI
    {
        public GameObject     prefab;
        public Order order;
    }

    /// <summary>
    /// Assigned in the inspector. Each field feeds the Make method of the same name, and the
    /// dialog-style methods all share dialogScreen.
    /// </summary>
    [SerializeField] WidgetUI dialogScreen;
    [SerializeField] WidgetUI inputDialog;
    [SerializeField] WidgetUI dailyGiftScreen;
    [SerializeField] WidgetUI waitingScreen;
    [SerializeField] WidgetUI gameoverScreen;
    [SerializeField] WidgetUI pauseScreen;
    [SerializeField] WidgetUI resolveCloudConflictScreen;
    [SerializeField] WidgetUI shopScreen;
    [SerializeField] WidgetUI settingsScreen;
    [SerializeField] WidgetUI rewardScreen;
    [SerializeField] WidgetUI leaderboardScreen;
    [SerializeField] WidgetUI lvlTransitionScreen;
    [SerializeField] WidgetUI lockingPanel;
    [SerializeField] WidgetUI scoreList;
    [SerializeField] WidgetUI progressBar;
    [SerializeField] WidgetUI bossBeated;
    [SerializeField] WidgetUI shareScreen;
    [SerializeField] WidgetUI ginderScreen;
    [SerializeField] WidgetUI missionsScreen;
    [SerializeField] WidgetUI openPacksScreen;
    [SerializeField] WidgetUI groupCompletedScreen;
    [SerializeField] WidgetUI newStickerScreen;
    [SerializeField] WidgetUI xpItems;
    [SerializeField] WidgetUI currencyUiItem;
    [SerializeField] WidgetUI levelUpScreen;
    [SerializeField] WidgetUI openedPacksScreen;
    [SerializeField] WidgetUI sceneTransitionPrevScreen;
    [SerializeField] WidgetUI sceneTransitionScreen;
    [SerializeField] WidgetUI sceneTransitionPostScreen;
    [SerializeField] WidgetUI bundleBlobPromotionScreen;
    [SerializeField] WidgetUI bundleAPromotionScreen;
    [SerializeField] WidgetUI bundleBPromotionScreen;
    [SerializeField] WidgetUI unlockFloydSlotsScreen;
    [SerializeField] WidgetUI unlockFreePackScreen;
    [SerializeField] WidgetUI worldSelectorScreen;
    [SerializeField] WidgetUI worldProgressionScreen;
    [SerializeField] WidgetUI upgradeScreen;
    [SerializeField] WidgetUI shareGameScreen;
    [SerializeField] WidgetUI viralPackScreen;
    [SerializeField] WidgetUI invitedViralPackScreen;
    [SerializeField] WidgetUI newGameScreen;
    [SerializeField] WidgetUI subscriptionRewardScreen;

    /// <summary>
    /// Layer parents indexed by (int)Order. Element i must be the Transform meant for the Order
    /// whose value is i, or screens end up in the wrong layer and IsScreenLocked checks the wrong
    /// layers.
    /// </summary>
    [SerializeField] Transform[] groups;

    private RectTransform CanvasRect;
    private Canvas mainCanvas;
    /// <summary>
    /// Applied only when a caller passes uiCameraTransform. With these defaults the dialog's local
    /// z becomes -1200 and its scale becomes 0.5 on every axis, whatever the prefab had.
    /// </summary>
    public  float UI_Z_POS  = -1200;
    public  float UI_SCALE  = 0.5f;

    private Camera _mainCamera;
    /// <summary>
    /// Asks CameraManager again on every read, so the cache follows camera changes. It falls back
    /// to Camera.main only when the manager is missing or returns null and the cached camera is
    /// null or destroyed.
    /// </summary>
    private Camera mainCamera
    {
        get
        {
            if (CameraManager.GetInstance() != null)
            {
                _mainCamera = CameraManager.GetInstance().GetMainCamera();
            }

            if (_mainCamera == null)
            {
                _mainCamera = Camera.main;
            }

            return _mainCamera;
        }
    }


    private Camera             currentCamera;
    private Camera             uiCamera;
    /// <summary>
    /// Looked up lazily with GetComponentInParent, which also searches this object's own
    /// GameObject. It is searched again whenever the cached camera compares equal to null.
    /// </summary>
    public Camera              UiCamera { get {
        if (uiCamera == null)
        {
            uiCamera = GetComponentInParent<Camera>();
        }
        return uiCamera; } }

    private GraphicRaycaster graphicRaycaster;
    private GameObject       currentWaitingScreen;
    private GameObject       currentShop;
    private GameObject       currentGinderAlbum;
    private GameObject       openPacksScreenInstance;
    /// <summary>
    /// While true, SwitchUICamera still counts requests but leaves the cameras alone.
    /// </summary>
    private bool             forcedNormalCamera;
    /// <summary>
    /// Net count of SwitchUICamera(true) calls minus SwitchUICamera(false) calls; UI camera mode is
    /// wanted only while it is above zero.
    /// </summary>
    private int              onUiCounter;



    /// <summary>
    /// Keys passed to the localization service's LocalizeString. The returned text, not the key, is
    /// what gets shown or formatted.
    /// </summary>
    private const string SHOP_NOT_ENOUGH_GEMS_ID = "SHOP_NOT_ENOUGH_GEMS";
    private const string SHOP_BUY_PLUTONIUM_TO_SPEND_COINS_ID = "SHOP_BUY_PLUTONIUM_TO_SPEND_COINS";
    private const string SHOP_NOT_ENOUGH_COINS_EXCHANGE_GEMS_ID="SHOP_NOT_ENOUGH_COINS_EXCHANGE_GEMS";
    private const string SHOP_BUY_PLUTONIUM_ID = "SHOP_BUY_PLUTONIUM_DIALOG";
    private const string RATE_APP_STORE = "RATE_APP_STORE";
    private const string GO_TO_SHOP_ID = "GO_TO_SHOP";
    private const string YES_OPTION_ID = "YES_OPTION";
    private const string NO_OPTION_ID = "NO_OPTION";


    // Use this for initialization
    void Start()
    {
        // CanvasRect must be set before WorldToUiPosition is used, which also covers the
        // reward-item methods that call it.
        CanvasRect = GetComponent<RectTransform>();
        mainCanvas = GetComponent<Canvas>();
        // SetActiveCamera updates currentCamera only when it is already non-null, so this
        // assignment is what lets later camera switches be tracked.
        currentCamera = mainCamera;
    }

    /// <summary>
    /// Every screen is created through here. Passing false to SetParent keeps the prefab's local
    /// values instead of preserving world position, and SetAsLastSibling puts the new object after
    /// existing children of the same group. Setting both offsets to zero makes the rect match its
    /// anchors, so a prefab with stretched anchors fills its group. The prefab must have a
    /// RectTransform, or the GetComponent result is null and the next line throws.
    /// </summary>
    GameObject InstantiateInUI(GameObject prefab, Transform parent)
    {
        GameObject obj = GameObject.Instantiate(prefab);
        obj.transform.SetParent(parent, false);
        obj.transform.SetAsLastSibling();
        RectTransform trans = obj.GetComponent<RectTransform>();
        trans.anchoredPosition = Vector2.zero;
        trans.offsetMax = Vector2.zero;
        trans.offsetMin = Vector2.zero;
        trans.localScale = Vector3.one;
        return obj;
    }


    public void MakeDialog(string text, DialogController.Callback callback = null, bool uiCameraTransform = false)
    {
        GameObject go = InstantiateInUI(dialogScreen.prefab, groups[(int)dialogScreen.order]);
        // Keeps x and y, which InstantiateInUI has already set to zero, and forces z to UI_Z_POS
        // and scale to UI_SCALE. The other dialog methods repeat this block.
        if(uiCameraTransform)
        {
            RectTransform rt=go.GetComponent<RectTransform>();
            rt.anchoredPosition3D = new Vector3(rt.anchoredPosition3D.x,rt.anchoredPosition3D.y,UI_Z_POS);
            rt.localScale = new Vector3(UI_SCALE,UI_SCALE,UI_SCALE);
        }
        go.GetComponent<DialogController>().ShowDialog(text, callback, false);

    }

    public void MakeNotEnoughPlutoniumDialog(DialogController.Callback callback, double plutoniumToBuy, string displayPrice, bool uiCameraTransform = false)
    {
        string messsage = Services.GetInstance().GetI18NSupport().LocalizeString(SHOP_BUY_PLUTONIUM_TO_SPEND_COINS_ID);
       

        string okOption = Services.GetInstance().GetI18NSupport().LocalizeString(YES_OPTION_ID);
        string cancelOption = Services.GetInstance().GetI18NSupport().LocalizeString(NO_OPTION_ID);
        // The localized text is a format string: {0} receives plutoniumToBuy and {1} receives
        // displayPrice. A translation that uses a higher index makes string.Format throw
        // FormatException.
        messsage = string.Format(messsage, plutoniumToBuy,displayPrice);
        GameObject go = InstantiateInUI(dialogScreen.prefab, groups[(int)dialogScreen.order]);
        if(uiCameraTransform)
        {
            RectTransform rt=go.GetComponent<RectTransform>();
            rt.anchoredPosition3D = new Vector3(rt.anchoredPosition3D.x,rt.anchoredPosition3D.y,UI_Z_POS);
            rt.localScale = new Vector3(UI_SCALE,UI_SCALE,UI_SCALE);
        }
        go.GetComponent<DialogController>().SetOkButtonText(okOption);
        go.GetComponent<DialogController>().SetCancelButtonText(cancelOption);
        go.GetComponent<DialogController>().ShowDialog(messsage, callback, false);

    }

    public void MakeNotEnoughCoinsDialog(DialogController.Callback callback, int gems, int coins, bool uiCameraTransform = false)
    {
        string messsage = Services.GetInstance().GetI18NSupport().LocalizeString(SHOP_NOT_ENOUGH_COINS_EXCHANGE_GEMS_ID);
        // {0} is the gem count and {1} is the coin count, in the order the arguments are passed.
        messsage = string.Format(messsage, gems, coins);

        string cancelOption = Services.GetInstance().GetI18NSupport().LocalizeString(NO_OPTION_ID);
        string okOption = Services.GetInstance().GetI18NSupport().LocalizeString(YES_OPTION_ID);
        GameObject go = InstantiateInUI(dialogScreen.prefab, groups[(int)dialogScreen.order]);
        if(uiCameraTransform)
        {
            RectTransform rt=go.GetComponent<RectTransform>();
            rt.anchoredPosition3D = new Vector3(rt.anchoredPosition3D.x,rt.anchoredPosition3D.y,UI_Z_POS);
            rt.localScale = new Vector3(UI_SCALE,UI_SCALE,UI_SCALE);
        }
        go.GetComponent<DialogController>().SetOkButtonText(okOption);
        go.GetComponent<DialogController>().SetCancelButtonText(cancelOption);
        go.GetComponent<DialogController>().ShowDialog(messsage, callback, false);

    }

    public void MakeBuyGemsDialog(DialogController.Callback callback, int gems, string displayPrice, bool uiCameraTransform = false)
    {
        string messsage = Services.GetInstance().GetI18NSupport().LocalizeString(SHOP_BUY_PLUTONIUM_ID);
        // {0} is the gem count and {1} is the already formatted price string.
        messsage = string.Format(messsage, gems, displayPrice);

        string cancelOption = Services.GetInstance().GetI18NSupport().LocalizeString(NO_OPTION_ID);
        string okOption = Services.GetInstance().GetI18NSupport().LocalizeString(YES_OPTION_ID);
        GameObject go = InstantiateInUI(dialogScreen.prefab, groups[(int)dialogScreen.order]);
        if(uiCameraTransform)
        {
            RectTransform rt=go.GetComponent<RectTransform>();
            rt.anchoredPosition3D = new Vector3(rt.anchoredPosition3D.x,rt.anchoredPosition3D.y,UI_Z_POS);
            rt.localScale = new Vector3(UI_SCALE,UI_SCALE,UI_SCALE);
        }
        go.GetComponent<DialogController>().SetOkButtonText(okOption);
        go.GetComponent<DialogController>().SetCancelButtonText(cancelOption);
        go.GetComponent<DialogController>().ShowDialog(messsage, callback, false);

    }



    /// <summary>
    /// The general form that takes caller-supplied button labels. singleButton is passed straight
    /// through to ShowDialog, while the other dialog methods always pass false.
    /// </summary>
    public void MakeDialog(string message, string okOption, string cancelOption, DialogController.Callback callback = null, bool uiCameraTransform = false, bool singleButton = false)
    {
        GameObject go = InstantiateInUI(dialogScreen.prefab, groups[(int)dialogScreen.order]);
        if(uiCameraTransform)
        {
            RectTransform rt=go.GetComponent<RectTransform>();
            rt.anchoredPosition3D = new Vector3(rt.anchoredPosition3D.x,rt.anchoredPosition3D.y,UI_Z_POS);
            rt.localScale = new Vector3(UI_SCALE,UI_SCALE,UI_SCALE);
        }
        go.GetComponent<DialogController>().SetOkButtonText(okOption);
        go.GetComponent<DialogController>().SetCancelButtonText(cancelOption);
        
        go.GetComponent<DialogController>().ShowDialog(message, callback, singleButton);
    }

    
    public void MakeRateAppDialog(bool uiCameraTransform, System.Action callback)
    {
        GameObject go = InstantiateInUI(dialogScreen.prefab, groups[(int)dialogScreen.order]);
        if(uiCameraTransform)
        {
            RectTransform rt=go.GetComponent<RectTransform>();
            rt.anchoredPosition3D = new Vector3(rt.anchoredPosition3D.x,rt.anchoredPosition3D.y,UI_Z_POS);
            rt.localScale = new Vector3(UI_SCALE,UI_SCALE,UI_SCALE);
        }
        go.GetComponent<DialogController>().SetOkButtonText(Services.GetInstance().GetI18NSupport().LocalizeString(YES_OPTION_ID));
        go.GetComponent<DialogController>().SetCancelButtonText(Services.GetInstance().GetI18NSupport().LocalizeString(NO_OPTION_ID));
        // Wraps the caller's Action. A review is requested only when the player confirms, but the
        // caller's callback runs on every exit state, after the request when there is one.
        DialogController.Callback rateAppCallback = (DialogController.ExitState state, string inputString) => 
        {
            if (state == DialogController.ExitState.Ok)
            {   

                Services.GetInstance().GetStore().RequestReview();
            }

            if (callback != null)
            {
                callback.Invoke();
            }
        };
        string message = Services.GetInstance().GetI18NSupport().LocalizeString(RATE_APP_STORE);
        go.GetComponent<DialogController>().ShowDialog(message, rateAppCallback, false);
    }

    /// <summary>
    /// Uses inputDialog's prefab and layer, and skips the uiCameraTransform option. The entered
    /// text presumably reaches the callback's inputString argument, as the dialog callback type
    /// suggests.
    /// </summary>
    public void MakeInputDialog(string text, DialogController.Callback callback = null)
    {
        GameObject go = InstantiateInUI(inputDialog.prefab, groups[(int)inputDialog.order]);

        go.GetComponent<DialogController>().ShowDialog(text, callback, false);
    }

    public void MakeDailyGift(bool automaticPopUp, System.Action callback)
    {
        GameObject go = InstantiateInUI(dailyGiftScreen.prefab, groups[(int)dailyGiftScreen.order]);
        go.GetComponent<DailyGiftController>().ShowScreen(automaticPopUp, callback);
    }

    /// <summary>
    /// The screen is a plain ScreenController (with NewGameBtn); nothing on it reads automaticPopUp.
    /// </summary>
    public void MakeNewGameScreen(bool automaticPopUp, System.Action callback)
    {
        GameObject go = InstantiateInUI(newGameScreen.prefab, groups[(int)newGameScreen.order]);
        go.GetComponent<ScreenController>().SetDestroyCallback(callback);
    }

    public void MakeSubscriptionRewardScreen(IGameDaily daily, System.Action callback)
    {
        GameObject go = InstantiateInUI(subscriptionRewardScreen.prefab, groups[(int)subscriptionRewardScreen.order]);
        go.GetComponent<SubscriptionDailyGiftScreen>().Setup(daily, callback);
    }

    /// <summary>
    /// Only one waiting screen exists at a time. A second call returns the existing one unchanged,
    /// so its uiCameraTransform is ignored. A waiting screen destroyed elsewhere tests false in
    /// Unity's bool conversion, so a new one is made.
    /// </summary>
    public GameObject MakeWaitingScreen(bool uiCameraTransform = false)
    {
        if (currentWaitingScreen)
        {
            return currentWaitingScreen;
        }

        currentWaitingScreen = InstantiateInUI(waitingScreen.prefab, groups[(int)waitingScreen.order]);
        if(uiCameraTransform)
        {
            RectTransform rt=currentWaitingScreen.GetComponent<RectTransform>();
            rt.anchoredPosition3D = new Vector3(rt.anchoredPosition3D.x,rt.anchoredPosition3D.y,UI_Z_POS);
            rt.localScale = new Vector3(UI_SCALE,UI_SCALE,UI_SCALE);
        }
        return currentWaitingScreen;
    }

    public void DestroyWaitingScreen()
    {
        // Calling this when no waiting screen is open does nothing, so callers may call it
        // unconditionally.
        if (!currentWaitingScreen)
        {
            return;
        }

        Pool.Destroy(currentWaitingScreen);
        currentWaitingScreen = null;
    }

    public void MakeGameoverScreen()
    {
        InstantiateInUI(gameoverScreen.prefab, groups[(int)gameoverScreen.order]);
    }

    public GameObject MakePauseScreen()
    {
        return InstantiateInUI(pauseScreen.prefab, groups[(int)pauseScreen.order]);
    }

    /// <summary>
    /// Returns true only when it has just created the shop. The public overload uses that value as
    /// mustPushAnalyticsScreen. A shop destroyed elsewhere compares equal to null in Unity, so the
    /// next call creates a new one.
    /// </summary>
    private bool MakeShopScreen()
    {
        if (currentShop != null)
        {
            return false;
        }

        currentShop = InstantiateInUI(shopScreen.prefab, groups[(int)shopScreen.order]);
        return true;
    }

    /// <summary>
    /// If a shop is already open, it switches tabs without pushing the analytics screen again. For
    /// example, a second MakeShopScreen(2) only selects tab 2.
    /// </summary>
    public void MakeShopScreen(int tab = 1)
    {
        bool mustPushAnalyticsScreen = MakeShopScreen();
        GetCurrentShop().SelectTab(tab, mustPushAnalyticsScreen);
    }

    public ShopScreen GetCurrentShop()
    {
        if (currentShop != null)
        {
            return currentShop.GetComponent<ShopScreen>();
        }

        return null;
    }

    public void MakeSettingsScreen()
    {
        MakeSettingsScreenGO();
    }

    public GameObject MakeSettingsScreenGO()
    {
        return InstantiateInUI(settingsScreen.prefab, groups[(int)settingsScreen.order]);
    }

    public void MakeLeaderboardScreen()
    {
        InstantiateInUI(leaderboardScreen.prefab, groups[(int)leaderboardScreen.order]);
    }

    public void MakeLvlTransitionScreen()
    {
        InstantiateInUI(lvlTransitionScreen.prefab, groups[(int)lvlTransitionScreen.order]);
    }

    public void MakeResolveConflictScreen(SerializableDictionary<string, object> local, SerializableDictionary<string, object> remote)
    {
        GameObject go = InstantiateInUI(resolveCloudConflictScreen.prefab, groups[(int)resolveCloudConflictScreen.order]);
        go.GetComponent<ResolveConflictScreen>().Setup(local, remote);
    }

    public void MakeShareScreen()
    {
        InstantiateInUI(shareScreen.prefab, groups[(int)shareScreen.order]);
    }

    /// <summary>
    /// Only the BundleBlob, BundleA and BundleB types create a screen. For any other type nothing
    /// is shown, and the callback is never attached or called.
    /// </summary>
    public void MakePromotionScreen(Promotion promo, PromotionScreen.Source source, System.Action callback)
    {
        GameObject go = null;
        switch (promo.GetPromotionType())
        {
            case Promotion.PromotionType.BundleBlob:
            go = InstantiateInUI(bundleBlobPromotionScreen.prefab, groups[(int)bundleBlobPromotionScreen.order]);
            break;
            case Promotion.PromotionType.BundleA:
            go = InstantiateInUI(bundleAPromotionScreen.prefab, groups[(int)bundleAPromotionScreen.order]);
            break;
            case Promotion.PromotionType.BundleB:
            go = InstantiateInUI(bundleBPromotionScreen.prefab, groups[(int)bundleBPromotionScreen.order]);
            break;
        }

        if (go != null)
        {
            go.GetComponent<PromotionScreen>().ConfigureScreen(promo, source);
            // The prefab needs both PromotionScreen and ScreenController; the second gets
            // callback, which takes effect when the screen is destroyed.
            go.GetComponent<ScreenController>().SetDestroyCallback(callback);
        }
    }


    // Blocking screen to avoid clicks
    private Stack<GameObject> lockingPanels;

    // order to define the block layer.. What should be blocked

    public void LockScreen(bool locked, Order lockOrder = Order.Last)
    {
        // Created on first use, so locking and unlocking work without any setup in Start.
        if (lockingPanels == null)
        {
            lockingPanels = new Stack<GameObject>();
        }

        // Unlocking ignores lockOrder and always removes the most recently pushed panel, whatever
        // layer it sits in. Each lock must therefore be paired with one unlock. An unlock on an
        // empty stack does nothing.
        if (locked == false)
        {
            if (lockingPanels.Count > 0)
            {
                Pool.Destroy(lockingPanels.Pop());
            }
        }
        else
        {
            lockingPanels.Push(InstantiateInUI(lockingPanel.prefab, groups[(int)lockOrder]));
        }
    }

    /// <summary>
    /// return true if any layer from lockOrder up to Last is locked
    /// </summary>
    public bool IsScreenLocked(Order lockOrder = Order.First)
    {
        bool returnValue = false;
        if (lockingPanels == null)
        {
            return returnValue;
        }

        // Checks each panel's parent against the groups from lockOrder to Last inclusive. For
        // example, a panel locked at Goup2 makes IsScreenLocked(Goup1) true and
        // IsScreenLocked(Goup3) false. A panel under Hints or any higher layer is never counted,
        // and a lockOrder above Last always gives false.
        foreach (GameObject go in lockingPanels)
        {
            for (int i = (int)lockOrder; i <= (int)Order.Last; i++)
            {
                if (go.transform.parent == groups[i])
                {
                    returnValue |= true;
                }
            }
        }

        return returnValue;
    }

    public GameObject MakeScoreList()
    {
        return InstantiateInUI(scoreList.prefab, groups[(int)scoreList.order]);
    }

    public GameObject MakeProgressBar(ProgressBarToBoss.UpdateMode updateMode)
    {
        GameObject progressBarObject = InstantiateInUI(progressBar.prefab, groups[(int)progressBar.order]);
        ProgressBarToBoss progBar = progressBarObject.GetComponent<ProgressBarToBoss>();
        progBar.SetUpdateMode(updateMode);

        return progressBarObject;
    }

    public GameObject MakeBossBeated()
    {
        return InstantiateInUI(bossBeated.prefab, groups[(int)bossBeated.order]);
    }

    public void MakeMissionsScreen()
    {
        InstantiateInUI(missionsScreen.prefab, groups[(int)missionsScreen.order]);
    }

    /// <summary>
    /// Reuses an open album instead of creating a second one. An album destroyed elsewhere compares
    /// equal to null, so a new one is made.
    /// </summary>
    public GameObject MakeGinderScreen()
    {
        if (currentGinderAlbum != null)
        {
            return currentGinderAlbum;
        }

        currentGinderAlbum = InstantiateInUI(ginderScreen.prefab, groups[(int)ginderScreen.order]);
        
        return currentGinderAlbum;
    }

    /// <summary>
    /// Nothing tracks this instance, so every call creates another screen.
    /// </summary>
    public GameObject MakeOpenedPacksScreen()
    {
        GameObject openedPacksScreenInstance = InstantiateInUI(openedPacksScreen.prefab, groups[(int)openedPacksScreen.order]);
        return openedPacksScreenInstance;
    }

    /// <summary>
    /// Not recorded in openPacksScreenInstance, so an open reveal screen does not stop
    /// MakeBuyPacksScreen from creating its own.
    /// </summary>
    public GameObject MakeOpenPacksScreen(StickerPack[] packs, bool giveXp, bool showDummies = true, System.Action destroyCallback = null)
    {
        GameObject stickerReveal = InstantiateInUI(openPacksScreen.prefab, groups[(int)openPacksScreen.order]);
        stickerReveal.GetComponent<StickerEyeCandyOpenerScreen>().ConfigureStickerOpenScreen(packs, giveXp, showDummies, destroyCallback);

        return stickerReveal;
    }

    /// <summary>
    /// Uses the same openPacksScreen prefab but configures it through StickerBuyScreen. It returns
    /// null while a previous buy screen still exists. Once that screen is destroyed, the field
    /// compares equal to null and a new screen can be made.
    /// </summary>
    public GameObject MakeBuyPacksScreen(string sku, GameObject packsPrefab, StickerPack.PackType packType, System.Action onCloseAction)
    {
        if (openPacksScreenInstance == null)
        {
            GameObject stickerReveal = InstantiateInUI(openPacksScreen.prefab, groups[(int)openPacksScreen.order]);
            stickerReveal.GetComponent<StickerBuyScreen>().CreateBuyScreen(sku, packsPrefab, packType, onCloseAction);
            openPacksScreenInstance = stickerReveal;

            return stickerReveal;
        }

        return null;
    }

    /// <summary>
    /// Shares its prefab with MakeGroupCompletedDescriptionScreen; only the flag passed to Load
    /// differs, true here and false there.
    /// </summary>
    public GroupCompletedScreenLogic MakeGroupCompletedScreen(StickerGroup group)
    {
        GameObject groupCompletedScreenscreen = InstantiateInUI(groupCompletedScreen.prefab, groups[(int)groupCompletedScreen.order]);
        GroupCompletedScreenLogic screenLogic = groupCompletedScreenscreen.GetComponent<GroupCompletedScreenLogic>();
        screenLogic.Load(group, true);
        return screenLogic;
    }

    public GroupCompletedScreenLogic MakeGroupCompletedDescriptionScreen(StickerGroup group)
    {
        GameObject groupCompletedScreenscreen = InstantiateInUI(groupCompletedScreen.prefab, groups[(int)groupCompletedScreen.order]);
        GroupCompletedScreenLogic screenLogic = groupCompletedScreenscreen.GetComponent<GroupCompletedScreenLogic>();

        screenLogic.Load(group, false);

        return screenLogic;
    }

    public GameObject MakeNewStickerScreen(Sticker sticker, int currentStickerToPaste, int totalStickersToPaste, System.Action action1, System.Action action2 = null)
    {
        GameObject newStickerscreen      = InstantiateInUI(newStickerScreen.prefab, groups[(int)newStickerScreen.order]);
        newStickerscreen.GetComponent<NewStickerScreenLogic>().Load(sticker, currentStickerToPaste, totalStickersToPaste, action1, action2);

        return newStickerscreen;
    }

    /// <summary>
    /// The world position is converted to canvas coordinates and written as anchoredPosition3D. The
    /// return value is whatever GiveXp reports for this reward.
    /// </summary>
    public float MakeXpItemsFromWorld(int xp, Vector3 pos, UiXpItemsController.XpRewardType rewardType = UiXpItemsController.XpRewardType.Default, bool skipAnikmation=false)
    {
        GameObject go = InstantiateInUI(xpItems.prefab, groups[(int)xpItems.order]);
        go.GetComponent<RectTransform>().anchoredPosition3D = WorldToUiPosition(pos);
        UiXpItemsController xpGiver = go.GetComponent<UiXpItemsController>();
        float time = xpGiver.GiveXp(xp, rewardType,skipAnikmation);
        return time;
    }
    public float MakeXpItemsFromUI(int xp, Vector3 pos, UiXpItemsController.XpRewardType rewardType = UiXpItemsController.XpRewardType.Default, bool skipAnikmation=false)
    {
        
        GameObject go = InstantiateInUI(xpItems.prefab, groups[(int)xpItems.order]);
        // Unlike the world variant, pos is written directly as the transform's world position, so
        // it must already lie in the UI's space, for example another UI element's position.
        go.transform.position = pos;
        UiXpItemsController xpGiver = go.GetComponent<UiXpItemsController>();
        float time = xpGiver.GiveXp(xp, rewardType,skipAnikmation);
        return time;
    }

    public float MakeCurrencyItemsFromWorld(int amount, Vector3 pos, UiCurrencyItemsController.CurrencyType currencyType)
    {
        // The currency effect is parented under the layer configured for xpItems, not a layer of
        // its own, so both reward kinds share one group.
        GameObject go = InstantiateInUI(currencyUiItem.prefab, groups[(int)xpItems.order]);
        go.GetComponent<RectTransform>().anchoredPosition3D = WorldToUiPosition(pos);
        UiCurrencyItemsController currencyGiver = go.GetComponent<UiCurrencyItemsController>();
        float time = currencyGiver.GiveCurrency(amount, currencyType);
        return time;
    }

    public float MakeCurrencyItemsFromUI(int amount, Vector3 pos, UiCurrencyItemsController.CurrencyType currencyType, float zOffset)
    {
        return MakeCurrencyItemsFromUI(amount, pos, currencyType, zOffset, Vector3.zero);
    }

    public float MakeCurrencyItemsFromUI(int amount, Vector3 pos, UiCurrencyItemsController.CurrencyType currencyType, float zOffset, Vector3 customEndPosition)
    {       
        GameObject go = InstantiateInUI(currencyUiItem.prefab, groups[(int)xpItems.order]);
        go.transform.position = pos;
        UiCurrencyItemsController currencyGiver = go.GetComponent<UiCurrencyItemsController>();
        currencyGiver.SetZOffset(zOffset);
        // A zero vector means no custom end point, so an end position of exactly (0,0,0) cannot be
        // requested and the controller keeps its own target.
        if(customEndPosition != Vector3.zero)
        {
            currencyGiver.SetCustomPosition(customEndPosition);
        }
        float time = currencyGiver.GiveCurrency(amount, currencyType);
        return time;
    }

    /// <summary>
    /// Returns the screen so callers can keep a reference; Setup has already received the level
    /// numbers, pack and callback.
    /// </summary>
    public GameObject MakeLevelUpScreen(int prevLvl, int newLvl, StickerPack pack, System.Action callback)
    {
        GameObject go = InstantiateInUI(levelUpScreen.prefab, groups[(int)levelUpScreen.order]);
        go.GetComponent<LevelUpScreen>().Setup(prevLvl, newLvl, pack, callback);
        return go;
    }

    /// <summary>
    /// The previous-, current- and post-transition screens are three separate prefabs; only the
    /// previous one takes a callback, through PreSceneTransitionScreen.Init.
    /// </summary>
    public void MakeSceneTransitionPrevScreen(System.Action callback)
    {
        GameObject refScreen = InstantiateInUI(sceneTransitionPrevScreen.prefab, groups[(int)sceneTransitionPrevScreen.order]);
        refScreen.GetComponent<PreSceneTransitionScreen>().Init(callback);
    }

    public void MakeSceneTransitionScreen()
    {
        InstantiateInUI(sceneTransitionScreen.prefab, groups[(int)sceneTransitionScreen.order]);
    }

    public GameObject MakeSceneTransitionPostScreen()
    {
        return InstantiateInUI(sceneTransitionPostScreen.prefab, groups[(int)sceneTransitionPostScreen.order]);
    }

    public void MakeUnlockFloydSlotsScreen(System.Action continueCallback, System.Action finishCallback)
    {
        GameObject go = InstantiateInUI(unlockFloydSlotsScreen.prefab, groups[(int)unlockFloydSlotsScreen.order]);
        UnlockFloydSlotsScreen screen = go.GetComponent<UnlockFloydSlotsScreen>();
        screen.Init(continueCallback, finishCallback);
    }    

    public void MakeUnlockFreePackScreen(UnlockFreePackScreen.Source source)
    {
        GameObject go = InstantiateInUI(unlockFreePackScreen.prefab, groups[(int)unlockFreePackScreen.order]);
        UnlockFreePackScreen screen = go.GetComponent<UnlockFreePackScreen>();
        screen.Init(source);
    } 

    public void MakeWorldSelectorScreen(System.Action selectedWorldCallback){
        GameObject go = InstantiateInUI(worldSelectorScreen.prefab, groups[(int)worldSelectorScreen.order]);
        WorldSelectorScreen screen = go.GetComponent<WorldSelectorScreen>();
        screen.SetDestroyCallback(selectedWorldCallback);
    }

    public void MakeUpgradeScreen(System.Action closeCallback, string screenName){
        GameObject go = InstantiateInUI(upgradeScreen.prefab, groups[(int)upgradeScreen.order]);
        ScreenController screen = go.GetComponent<ScreenController>();
        screen.SetDestroyCallback(closeCallback);
        // The analytics push happens after the destroy callback is attached, so the prefab needs
        // ScreenController and AnalyticsScreen.
        go.GetComponent<AnalyticsScreen>().PushScreen(screenName);
    }


    public void MakeWorldProgressionScreen(bool ingame)
    {
        GameObject go = InstantiateInUI(worldProgressionScreen.prefab, groups[(int)worldProgressionScreen.order]);
        // Set after instantiation: Unity has already run Awake and OnEnable, but Start has not run
        // yet, so only code that runs from Start onward sees the value.
        go.GetComponent<WorldProgressionScreen>().ingame = ingame;
    }

    public void MakeShareGameScreen(){
        MakeShareGameScreen(null);
    }
    public void MakeShareGameScreen(System.Action closeCallback)
    {
        GameObject go = InstantiateInUI(shareGameScreen.prefab, groups[(int)shareGameScreen.order]);
        ScreenController screen = go.GetComponent<ScreenController>();
        screen.SetDestroyCallback(closeCallback);
    }

    /// <summary>
    /// The normal and invited variants use different prefabs, share the ViralPackScreen component
    /// and differ only in the flag passed to Init.
    /// </summary>
    public void MakeViralPackScreen(int packsAmount, System.Action closeCallback){
        GameObject go = InstantiateInUI(viralPackScreen.prefab, groups[(int)viralPackScreen.order]);
        ViralPackScreen screen = go.GetComponent<ViralPackScreen>();
        screen.SetDestroyCallback(closeCallback);
        screen.Init(packsAmount, false);
    }

    public void MakeInvitedViralPackScreen(int packsAmount, System.Action closeCallback){
        GameObject go = InstantiateInUI(invitedViralPackScreen.prefab, groups[(int)invitedViralPackScreen.order]);
        ViralPackScreen screen = go.GetComponent<ViralPackScreen>();
        screen.SetDestroyCallback(closeCallback);
        screen.Init(packsAmount, true);
    }

    // ----------------------------------------------------------------------------------------------------
    #region HELPER
    // ----------------------------------------------------------------------------------------------------

    public Vector3 WorldToUiPosition(Vector3 worldPosition)
    {

        Vector3 ScreenPosition;
        ScreenPosition = new Vector3();

        // Projects with the main camera while it is enabled, and with the UI camera otherwise.
        if(mainCamera.enabled)
        {
            ScreenPosition = mainCamera.WorldToViewportPoint(worldPosition);
        } 
        else
        {
            ScreenPosition = UiCamera.WorldToViewportPoint(worldPosition);
        }

        // Viewport coordinates from 0 to 1 become offsets from the canvas centre. On a 1080 by
        // 1920 canvas, viewport (0.25, 0.75) gives (270 - 540, 1440 - 960) = (-270, 480). The
        // Vector2 becomes a Vector3 with z equal to 0 when returned.
        Vector2 WorldObject_ScreenPosition = new Vector2(
            ((ScreenPosition.x * CanvasRect.sizeDelta.x) - (CanvasRect.sizeDelta.x * 0.5f)),
            ((ScreenPosition.y * CanvasRect.sizeDelta.y) - (CanvasRect.sizeDelta.y * 0.5f)));

        return WorldObject_ScreenPosition;
    }

    /// <summary>
    /// Requests are counted, so nested screens can each turn UI mode on and off. After two true
    /// calls and one false call the counter is 1 and UI mode stays on. Extra false calls drive the
    /// counter below zero, and later true calls must climb back above zero before UI mode returns.
    /// </summary>
    public void SwitchUICamera(bool active)
    {
        if (active)
        {
            onUiCounter++;
        }
        else
        {
            onUiCounter--;
        }

        active = onUiCounter > 0;
        if (forcedNormalCamera == false)
        {
            SetActiveCamera(active);
        }
    }

    public void ForceNormalCamera(bool force)
    {
        forcedNormalCamera = force;

        // Turning the force off re-applies whatever the counter currently asks for, so no camera
        // request is lost while the force was on.
        SetActiveCamera(!forcedNormalCamera && onUiCounter > 0);
    }

    private void SetActiveCamera(bool uiCameraMode)
    {
        // Each object is checked against null twice, with != and with Equals. The main and UI
        // cameras are always set to opposite enabled states.
        if (mainCamera != null && !mainCamera.Equals(null))
        {
            mainCamera.enabled = !uiCameraMode;
        }

        if (UiCamera != null && !UiCamera.Equals(null))
        {
            UiCamera.enabled = uiCameraMode;
        }

        if (currentCamera != null && !currentCamera.Equals(null))
        {
            currentCamera = uiCameraMode ? UiCamera : mainCamera;
        }

        if (mainCanvas != null && !mainCanvas.Equals(null))
        {
            // In UI mode the canvas renders through a camera; otherwise it renders as an overlay.
            mainCanvas.renderMode = uiCameraMode ? RenderMode.ScreenSpaceCamera : RenderMode.ScreenSpaceOverlay;
        }
    }

    public bool IsUICameraEnabled()
    {
        // Also reports true when UI mode has been requested but is held off by ForceNormalCamera,
        // because it reflects the request as well as the actual camera state.
        return UiCamera.enabled || (forcedNormalCamera && onUiCounter > 0);
    }

    public Camera GetCurrentCamera()
    {
        return currentCamera;
    }

    /// <summary>
    /// Group numbers for GetGroup; description bubbles go to the Last group, GetGroup's own fallback.
    /// </summary>
    public static class UI_GROUP
    {
        public const int DIALOGUE = (int)Order.Last;
    }

    /// <summary>
    /// Any index outside the groups array, such as -1 or 99, falls back to groups[4], the Last
    /// layer.
    /// </summary>
    public Transform GetGroup(int order)
    {
        if (order >= 0 && order < groups.Length )
        {
            return groups[order];
        }
        return groups[(int)Order.Last];
    }

    #endregion
}
