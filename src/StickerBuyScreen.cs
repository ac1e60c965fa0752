/*
 * Runs the full-screen flow for buying or opening a sticker box. CreateBuyScreen sets up the
 * screen in one of two modes, chosen by whether a store SKU is given, and spawns the animated pack
 * model. Buy subscribes to the platform purchase events only while a purchase is pending. Both the
 * purchase-success path and OpenPack end in CollectReward, which generates the packs, sends
 * analytics, grants coins and starts the opening and coin coroutines. BackButton plays the exit
 * sequence and returns the screen to the pool.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System;
using TaldeDex;

public class StickerBuyScreen : MonoBehaviour {
    /// <summary>
    /// Static, so each Awake rewrites it with the localized generic failure message that
    /// OnPurchaseFailed shows.
    /// </summary>
    private static string failedGenericText = string.Empty;
    private string sku = string.Empty;
    private string exit_trigger = "exit";
    /// <summary>
    /// Z offset handed to MakeCurrencyItemsFromUI for the coins that fly toward pivotToStoreCoins.
    /// </summary>
    private float zOffsetForSpawningCoins = -1200f;

    /// <summary>
    /// Seconds, in real time, between the pack's open animation and handing the packs to the opener
    /// screen.
    /// </summary>
    [SerializeField] private float packOpenDelay;
    [SerializeField] private RectTransform albumTransform;
    /// <summary>
    /// Indexed by pack type in CreateBuyScreen (0 TNT, 1 JUMBO, 2 PACK_OF_PACKS), so it needs at
    /// least three entries.
    /// </summary>
    [SerializeField] private PacksLayout[] layouts;
    [SerializeField] private Text priceValue;
    [SerializeField] private GameObject buyButton;
    [SerializeField] private GameObject openButton;
    [SerializeField] private GameObject awesomeButton;
    [SerializeField] private GameObject backButton;
    [SerializeField] private StickerPackBuyDescription description;
    [SerializeField] private Transform target;
    [SerializeField] private Transform pivotToStoreCoins;
    [SerializeField] private float delayTimeToSpawnCoins = 1.1f;
    private Gyroscope gyro;
    private Accelerometer acc;
    private StickerPackBoxInfo packInfo;
    private UIWidgetMaker widgetMaker;
    private TaldeDex.IStore store;
    private Animator animator;
    private StickerPack.PackType packType;
    private PacksLayout selectedLayout;
    private GameObject newPack;
    private const string UI_BOX_OPEN = "ui_box_open";
    private const string GO_TO_SHOP_ID = "GO_TO_SHOP";
    private const string CANT_PURCHASE = "CANT_PURCHASE";
    private const string FAILED_GENERIC = "FAILED_GENERIC";
    private const string SHORT_OF_CURRENCY = "SHORT_OF_CURRENCY";

    private const string SHOP_NOT_ENOUGH_GEMS_ID = "SHOP_NOT_ENOUGH_GEMS";
    private const string MUSIC_PACK_STOP = "music_pack_opening_stop";
    private const string RESUME_ALL = "resume_all";

    private Action onCloseAction;
    private bool backPressed;
    
    /// <summary>
    /// The order of each array is the order in which packs are generated, so it also sets how
    /// guaranteed new stickers are spread across them.
    /// </summary>
    private StickerPack.PackType[] tntPacks;
    private StickerPack.PackType[] jumboPacks;
    private StickerPack.PackType[] packOfPacks;

    /// <summary>
    /// Caches the services and builds the three pack-type lists from the StickerManager singleton,
    /// which must therefore exist before this screen wakes.
    /// </summary>
    private void Awake()
    {
        II18NSupport i18n = TaldeDex.Services.GetInstance().GetI18NSupport();
        animator = GetComponent<Animator>();
        store = TaldeDex.Services.GetInstance().GetStore();
        widgetMaker = Singleton<UIWidgetMaker>.GetInstance();

        failedGenericText = i18n.LocalizeString(FAILED_GENERIC);

        tntPacks = new StickerPack.PackType[]{
            Singleton<StickerManager>.GetInstance().TNTPacksPack3,
            Singleton<StickerManager>.GetInstance().TNTPacksPack2,
            Singleton<StickerManager>.GetInstance().TNTPacksPack1,
        };

        jumboPacks = new StickerPack.PackType[]{
            Singleton<StickerManager>.GetInstance().JumboPacksPack7,
            Singleton<StickerManager>.GetInstance().JumboPacksPack4,
            Singleton<StickerManager>.GetInstance().JumboPacksPack3,
            Singleton<StickerManager>.GetInstance().JumboPacksPack2,
            Singleton<StickerManager>.GetInstance().JumboPacksPack5,
            Singleton<StickerManager>.GetInstance().JumboPacksPack6,
            Singleton<StickerManager>.GetInstance().JumboPacksPack1,
        };

        packOfPacks = new StickerPack.PackType[]{
            Singleton<StickerManager>.GetInstance().packOfPacksPack11,
            Singleton<StickerManager>.GetInstance().packOfPacksPack4,
            Singleton<StickerManager>.GetInstance().packOfPacksPack7,
            Singleton<StickerManager>.GetInstance().packOfPacksPack2,
            Singleton<StickerManager>.GetInstance().packOfPacksPack5,
            Singleton<StickerManager>.GetInstance().packOfPacksPack6,
            Singleton<StickerManager>.GetInstance().packOfPacksPack3,
            Singleton<StickerManager>.GetInstance().packOfPacksPack8,
            Singleton<StickerManager>.GetInstance().packOfPacksPack9,
            Singleton<StickerManager>.GetInstance().packOfPacksPack10,
            Singleton<StickerManager>.GetInstance().packOfPacksPack1,
            Singleton<StickerManager>.GetInstance().packOfPacksPack12,
        };
    }

    /// <summary>
    /// An empty or null sku means the box is already owned, so only Open is shown. Otherwise the
    /// store price is shown with Buy and Back. The store button stays locked until ResetBackKey
    /// runs.
    /// </summary>
    public void CreateBuyScreen(string sku, GameObject productPrefab, StickerPack.PackType type, Action onClose)
    {
        // The sensors are fetched on first use and then kept, because pooled instances are reused.
        if (gyro == null || acc == null)
        {
            gyro = Singleton<Gyroscope>.GetInstance();
            acc = Singleton<Accelerometer>.GetInstance();
        }

        this.sku = sku;
        this.packType = type;
        packInfo = Singleton<StickerManager>.GetInstance().GetBoxDescriptionInfo(type);
        description.Initialize(packInfo);
        onCloseAction = onClose;
        // Placeholder that is kept in open mode and replaced by the listing's display price in buy
        // mode.
        priceValue.text = "0";

        // Set if need buy or open has been clicked
        if (!string.IsNullOrEmpty(sku))
        {
            ProductListing listing = store.GetProductListing(sku);
            priceValue.text = listing.displayPrice;

            backButton.SetActive(true);
            buyButton.SetActive(true);
            openButton.SetActive(false);

            SendPackToBuyAnalyticsEvent(this.packType);
        }
        else
        {
            backButton.SetActive(false);
            buyButton.SetActive(false);
            openButton.SetActive(true);
        }

        animator.SetTrigger("buy");

        // Set layout
        switch (type)
        {
            case StickerPack.PackType.TNT:
                selectedLayout = layouts[0];
                break;
            case StickerPack.PackType.JUMBO:
                selectedLayout = layouts[1];
                break;
            case StickerPack.PackType.PACK_OF_PACKS:
                selectedLayout = layouts[2];
                break;
            // Any other pack type falls back to the TNT layout.
            default:
                selectedLayout = layouts[0];
                break;
        }
        selectedLayout.gameObject.SetActive(true);

        // Set rotations
        newPack = Instantiate(productPrefab, selectedLayout.parents[0]);
        newPack.GetComponent<CollectorPackAnimation>().PlayEnter();
        newPack.GetComponent<StickerPackGyroRotation>().SetTarget(target);
        newPack.GetComponent<StickerPackShaderShifter>().SetGyroSystem(gyro, acc);
        newPack.GetComponent<StickerPackGyroRotation>().enabled = true;
        newPack.GetComponent<StickerPackShaderShifter>().enabled = true;

        // X and Y are zeroed inside the slot, but depth is taken from the prefab's own world Z.
        newPack.transform.localPosition = new Vector3(0, 0, productPrefab.transform.position.z);
        backPressed = false;

        Singleton<StoreButton>.GetInstance().Lock(true);

    }

    /// <summary>
    /// Both purchase handlers deregister, so each Buy attempt holds exactly one subscription until
    /// the store reports a result.
    /// </summary>
    private void RegisterCallbacks()
    {
        TaldeDex.PlatformServices.OnPurchaseFailed += OnPurchaseFailed;
        TaldeDex.PlatformServices.OnPurchaseSuccess += OnPurchaseSuccess;
    }

    private void DeregisterCallbacks()
    {
        TaldeDex.PlatformServices.OnPurchaseFailed -= OnPurchaseFailed;
        TaldeDex.PlatformServices.OnPurchaseSuccess -= OnPurchaseSuccess;
    }

    private void SendPackToBuyAnalyticsEvent(StickerPack.PackType packType)
    {
        TaldeDex.Services.GetInstance().GetAnalytics().SendEvent
        ("Store", "ItemView", "Item:" + packType.ToString(), 0);  
    }

    public void Buy()
    {
        // When the purchase is not possible, the localized not-enough-gems message leads to the
        // shop through DialogCallback.
        if (store.CanPurchase(sku))
        {
            RegisterCallbacks();
            widgetMaker.MakeWaitingScreen(true);
            store.StartPurchase(sku);
        }
        else
        {
            TaldeDex.II18NSupport i18n = TaldeDex.Services.GetInstance().GetI18NSupport();
            string messageText = i18n.LocalizeString(SHOP_NOT_ENOUGH_GEMS_ID);
            widgetMaker.MakeDialog(messageText, GO_TO_SHOP_ID, string.Empty, DialogCallback, true, true);
        }

    }

    public void OpenPack()
    {
        CollectReward();
    }

    /// <summary>
    /// Ignores the exit state and the input, so closing the dialog in any way closes this screen
    /// and opens the shop on its first tab.
    /// </summary>
    private void DialogCallback(DialogController.ExitState state, string inputString)
    {
        BackButton();
        widgetMaker.GetCurrentShop().SelectTab(0);
    }

    /// <summary>
    /// Clears the waiting screen shown by Buy before showing the failure dialog. Nothing else
    /// changes, so the player can press Buy again.
    /// </summary>
    private void OnPurchaseFailed(string sku)
    {
        widgetMaker.DestroyWaitingScreen();
        widgetMaker.MakeDialog(failedGenericText, null, true);
        DeregisterCallbacks();
    }

    private void OnPurchaseSuccess(string sku)
    {
        widgetMaker.DestroyWaitingScreen();
        DeregisterCallbacks();
        // The listing price is cast to long, so any fractional part is dropped in the analytics
        // value.
        TaldeDex.Services.GetInstance().GetAnalytics().SendEvent
        ("Store", "Pack", packType.ToString(), (long)store.GetProductListing(sku).price);
        // Incremented before CollectReward so that its threshold sees this purchase. On a first
        // purchase the count becomes 1, so new stickers are guaranteed.
        Singleton<StickerManager>.GetInstance().memento.packsBought++;
        CollectReward();
    }

    private void CollectReward()
    {
        // While no more than two packs have been bought, five new stickers are guaranteed and
        // spread across the packs. Open mode never increments the count. Both overloads also start
        // the pack-opening coroutine as a side effect.
        StickerPack[] packs = Singleton<StickerManager>.GetInstance().memento.packsBought > 2 ? GetPacks(packType) : GetPacks(packType, 5);

        //Send packs opening analytics

        var analytics = TaldeDex.Services.GetInstance().GetAnalytics();

        string origin = string.Empty;
        string category = string.Empty;
        long value = 0;

        // One analytics event per generated pack, valued by its total sticker count. An unknown
        // pack type yields no packs and so no events.
        for (int i = 0; i < packs.Length; i++)
        {
            origin = string.Format("EarnedPack:{0}", packs[i].origin);
            category = string.Format("Pack:{0}", packs[i].packType.ToString());
            value = packs[i].GetTotalStickerAmount();

            analytics.SendEvent("Packs", origin, category, value);
        }

        buyButton.SetActive(false);
        openButton.SetActive(false);
        description.gameObject.SetActive(false);

        // The box's coins are credited and saved right away. The flying coin effect only starts
        // after delayTimeToSpawnCoins.
        EventDispatcher.CoinGained(packInfo.coins, false);
        EventDispatcher.SaveCurrency();

        CoinBag.CurrentCoinBag.ShowCoinsMinusQuantity(packInfo.coins);

        StartCoroutine(SpawnCoins());

        // The album may not exist in the current scene, so its count of stickers to paste is
        // refreshed only when it does.
        if (Singleton<Album>.GetInstance() != null)
        {
            Singleton<Album>.GetInstance().RefreshStickersToPasteCount();
        }

        // Unlocks the store button that CreateBuyScreen locked. BackButton calls this as well.
        ResetBackKey();
        WwiseEventManager.SendSFXEvent(UI_BOX_OPEN, gameObject, false);
    }

    /// <summary>
    /// Generates the packs with no guaranteed new stickers. For a type outside the three handled
    /// ones it returns an empty array and starts no opening sequence.
    /// </summary>
    private StickerPack[] GetPacks(StickerPack.PackType packType)
    {
        StickerPack[] packs = new StickerPack[0];

        switch (packType)
        {
            case StickerPack.PackType.TNT:
                packs = GenerateStickerPacks(tntPacks);
                StartCoroutine(ConfigureStickerOpenScreen(packs));
                break;
            case StickerPack.PackType.JUMBO:
                packs = GenerateStickerPacks(jumboPacks);
                StartCoroutine(ConfigureStickerOpenScreen(packs));
                break;
            case StickerPack.PackType.PACK_OF_PACKS:
                packs = GenerateStickerPacks(packOfPacks);
                StartCoroutine(ConfigureStickerOpenScreen(packs));
                break;
            default:
                break;
        }

        return packs;       
    }

    /// <summary>
    /// Same as the other overload, but spreads qtyNewStickers guaranteed new stickers across the
    /// type's packs.
    /// </summary>
    private StickerPack[] GetPacks(StickerPack.PackType packType, int qtyNewStickers)
    {
        StickerPack[] packs = new StickerPack[0];

        switch (packType)
        {
            case StickerPack.PackType.TNT:
                packs = GenerateStickerPacks(tntPacks, qtyNewStickers);
                StartCoroutine(ConfigureStickerOpenScreen(packs));
                break;
            case StickerPack.PackType.JUMBO:
                packs = GenerateStickerPacks(jumboPacks, qtyNewStickers);
                StartCoroutine(ConfigureStickerOpenScreen(packs));
                break;
            case StickerPack.PackType.PACK_OF_PACKS:
                packs = GenerateStickerPacks(packOfPacks, qtyNewStickers);
                StartCoroutine(ConfigureStickerOpenScreen(packs));
                break;
            default:
                break;
        }

        return packs;
    }

    private StickerPack[] GenerateStickerPacks(StickerPack.PackType[] packTypes)
    {
        StickerPack[] sPacks = new StickerPack[packTypes.Length];

        for (int i = 0; i < packTypes.Length; i++)
        {
            // Every pack is tagged with the "box" origin, which later appears in the EarnedPack
            // analytics label.
            sPacks[i] = Singleton<StickerManager>.GetInstance().GetStickerPack(packTypes[i], "box", 0);
            Singleton<StickerManager>.GetInstance().GetStickerPackGoodies(sPacks[i], false);
        }

        return sPacks;
    }

    private StickerPack[] GenerateStickerPacks(StickerPack.PackType[] packTypes, int qtyNewStickers)
    {
        // Element i is the number of guaranteed new stickers requested for pack i.
        int[] newStickersPerPack = CalculateNewStickersPerPack(packTypes.Length, qtyNewStickers);
        StickerPack[] sPacks = new StickerPack[packTypes.Length];

        for (int i = 0; i < packTypes.Length; i++)
        {
            sPacks[i] = Singleton<StickerManager>.GetInstance().GetStickerPack(packTypes[i], "box", newStickersPerPack[i]);
            Singleton<StickerManager>.GetInstance().GetStickerPackGoodies(sPacks[i], false);
        }

        return sPacks;
    }

    /// <summary>
    /// Splits total into divider near-equal parts, where the first total % divider parts get one
    /// extra. For example, 5 over 3 gives remainder 2 and quotient 1.67, so the result is [2, 2,
    /// 1]. 5 over the 12 packs of packOfPacks gives five 1s followed by seven 0s. A divider of zero
    /// throws DivideByZeroException at the modulo.
    /// </summary>
    private int[] CalculateNewStickersPerPack(int divider, int total)
    {
        var result = new int[divider];

        var reminder = total % divider;
        var quocient = (float)total / (float)divider;

        for (int i = 0; i < divider; i++)
        {
            // The post-decrement compares first and then decrements, so exactly the first
            // remainder-count slots take the ceiling.
            if (reminder-- > 0)
                result[i] = (int)Math.Ceiling(quocient);
            else
                result[i] = (int)Math.Floor(quocient);
        }

        return result;
    }

    /// <summary>
    /// Real-time waits keep running whatever the time scale is, which matters because Back only
    /// restarts time at the very end.
    /// </summary>
    private IEnumerator SpawnCoins()
    {
        yield return new WaitForSecondsRealtime(delayTimeToSpawnCoins);

        Singleton<UIWidgetMaker>.GetInstance().MakeCurrencyItemsFromUI(packInfo.coins, transform.gameObject.transform.position, UiCurrencyItemsController.CurrencyType.Coins, zOffsetForSpawningCoins, pivotToStoreCoins.position);
    }

    /// <summary>
    /// Requires a StickerEyeCandyOpenerScreen on this same GameObject and relies on newPack, which
    /// CreateBuyScreen sets.
    /// </summary>
    private IEnumerator ConfigureStickerOpenScreen(StickerPack[] packs)
    {
        newPack.GetComponent<CollectorPackAnimation>().PlayOpen();
        yield return new WaitForSecondsRealtime(packOpenDelay);
        gameObject.GetComponent<StickerEyeCandyOpenerScreen>().ConfigureStickerOpenScreen(packs, false, true, null);
    }

    private void ResetBackKey()
    {
        Singleton<StoreButton>.GetInstance().Lock(false);
    }

    /// <summary>
    /// The backPressed guard stops a second press from running the exit coroutine again or
    /// decrementing the pause counter twice. CreateBuyScreen clears the guard.
    /// </summary>
    public void BackButton()
    {
        if (backPressed)
        {
            return;
        }
        backButton.SetActive(false);
        ResetBackKey();
        StartCoroutine(Back());
        backPressed = true;
        WwiseEventManager.SendSFXEvent(MUSIC_PACK_STOP, gameObject, false);
        WwiseEventManager.SendSFXEvent(RESUME_ALL, gameObject, false);
        WwiseSetSwitch.pauseCounter--;
    }

    /// <summary>
    /// onCloseAction runs immediately, before the exit animations. The pack is destroyed after half
    /// a second, and after another half second the UI camera is switched off, this object goes back
    /// to the pool and time is restarted.
    /// </summary>
    private IEnumerator Back()
    {
        animator.SetTrigger(exit_trigger);
        
        if (onCloseAction != null)
        {
            onCloseAction();
        }

        newPack.GetComponent<CollectorPackAnimation>().PlayExit();
        yield return new WaitForSecondsRealtime(.5f);
        Destroy(newPack);
        yield return new WaitForSecondsRealtime(.5f);
        Singleton<UIWidgetMaker>.GetInstance().SwitchUICamera(false);
        Pool.Destroy(this.gameObject);
        Singleton<TimeScaleHandler>.GetInstance().StartTime();
    }
}
