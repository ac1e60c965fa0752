/*
 * Presents a timed promotion and runs its store purchase. ConfigureScreen must be called first: it
 * stores the promotion, its timer and its store SKU, fills the name and price labels and logs a
 * pop-up analytics event. Update refreshes the countdown about every 0.9 unscaled seconds and
 * cancels the screen once the timer reports rounds. Buy starts the purchase and subscribes to the
 * platform purchase events. The failure handler restores the screen for another try, and the
 * success handler records the promotion and calls the PromotionPurchased hook for subclasses.
 */
using TaldeDex;
using System;
using System.Text;
using UnityEngine;
using UnityEngine.UI;

public class GenericPromoScreen : PromotionScreen
{
    private const string TIMER_FORMAT = "{0:d2}:{1:d2}:{2:d2}";

    private IGameTimer timer;
    private StringBuilder sBuilder;
    private float lastTime;
    private Source source;

    public Text countDownLabel;
    public Text promoName;

    [SerializeField]
    private Button buyButton;
    [SerializeField]
    private Text price;
    //wwise events
    private const string MUSIC_PACK_OPENING_SPECIAL_STOP = "music_pack_opening_special_stop";
    private const string MUSIC_PACK_SPECIAL_STOP = "music_pack_opening_special_stop";
    private const string RESUME_ALL = "resume_all";

    private const string BUY_ERROR_MESSAGE = "BUY_PROMO_ERROR_MESSAGE";

    protected Promotion promotion;
    private IStore store;
    private string sku;
    /// <summary>
    /// Together with purchased, this flag lets Cancel run its sound and destroy steps at most once,
    /// and blocks it while a purchase is pending or done.
    /// </summary>
    private bool canceled;
    private bool purchased;

    /// <summary>
    /// Counts down in unscaled seconds. Starting at 1 puts the first label refresh about one second
    /// after the screen appears, and later refreshes come every updateFrequency seconds.
    /// </summary>
    private float updateTimer = 1f;
    private float updateFrequency = 0.9f;

    private string workingSku = string.Empty;

    /// <summary>
    /// Hides the other promo buttons and locks the store button while this screen exists; OnDestroy
    /// undoes both.
    /// </summary>
    protected override void Start()
    {
        SpecialOfferButton.HidePromoButtons();
        Singleton<StoreButton>.GetInstance().Lock(true);
        base.Start();
    }

    protected override void OnDestroy()
    {
        SpecialOfferButton.ShowPromoButtons();
        Singleton<StoreButton>.GetInstance().Lock(false);
        base.OnDestroy();
    }


    public override void ConfigureScreen(Promotion promo, Source source)
    {
        promotion = promo;
        this.source = source;
        sBuilder = new StringBuilder();

        if(promo != null)
        {
            timer = promo.GetTimer();
            if (promoName != null)
                promoName.text = promo.name;
        }

        store = Services.GetInstance().GetStore();
        sku = StoreParams.GetSKU(promo.GetPromoSkuId());
        ProductListing listing = store.GetProductListing(sku);

        if (price != null)
            price.text = listing.displayPrice;

        Services.GetInstance().GetAnalytics().SendEvent("Promo", "PromoPopUp:" + source.ToString(), "PromoPopUp:" + promo.GetPromotionId());
    }


    void Update()
    {
        if (timer == null)
            return;

        updateTimer -= Time.unscaledDeltaTime;

        if (updateTimer <= 0)
        {
            updateTimer = updateFrequency;

            TimeSpan timeSpan = timer.RemainingTime(); 

            if (!timer.HaveRounds())
            {

                // The single builder created in ConfigureScreen is cleared and refilled with
                // hours, minutes and seconds on each refresh.
                sBuilder.Remove(0, sBuilder.Length);
                Functions.AddTimeToStringBuilder(ref sBuilder, timeSpan.Hours, timeSpan.Minutes, timeSpan.Seconds);

                if (countDownLabel != null)
                    countDownLabel.text = sBuilder.ToString();
            }
            else
            {
                Cancel();
            }
        }
    }

    //Listeners
    public void Cancel()
    {
        // Once a purchase has started, cancelling is ignored until OnPurchaseFailed clears the
        // flag.
        if (purchased)
            return;
        if (canceled)
            return;

        WwiseEventManager.SendSFXEvent(MUSIC_PACK_OPENING_SPECIAL_STOP, gameObject);
        WwiseEventManager.SendSFXEvent(RESUME_ALL, gameObject);
        // Lowers the shared WwiseSetSwitch pause counter once for each cancel that gets this far.
        WwiseSetSwitch.pauseCounter--;

        canceled = true;

        Destroy();
    }

    public void Buy()
    {
        if (purchased)
            return;

        // A non-empty workingSku means a purchase is waiting for its store callback, so a second
        // tap does nothing.
        if (!string.IsNullOrEmpty(workingSku))
            return;

        IStore store = Services.GetInstance().GetStore();
        // The buy analytics event is sent before CanPurchase is checked, so it is logged even when
        // no purchase starts; the stop sound below also plays in both cases.
        SendBuyPromoEvent(sku, promotion.GetPromotionId(), source.ToString());

        if (store.CanPurchase(sku))
        {
            purchased = true;
            buyButton.interactable = false;
            workingSku = sku;
            RegisterCallbacks();
            Singleton<UIWidgetMaker>.GetInstance().MakeWaitingScreen(false);
            store.StartPurchase(sku);
        }


        WwiseEventManager.SendSFXEvent(MUSIC_PACK_OPENING_SPECIAL_STOP, gameObject);
    }

    private void SendBuyPromoEvent(string sku, string promoId, string promoSource)
    {
        IStore store = Services.GetInstance().GetStore();
        ProductListing listing = store.GetProductListing(sku);
        // The cast drops any fractional part of the price, so a listing price of 4.99 is reported
        // as 4.
        long price = (long)listing.price;

        Services.GetInstance().GetAnalytics().SendEvent("Promo", "PromoBuy:" + promoSource, "PromoBuy:" + promoId, price);
    }

    private void OnPurchaseFailed(string sku)
    {
        // The platform purchase events are static and can report any SKU, so only the one this
        // screen started is handled.
        if (sku != workingSku)
            return;

        workingSku = string.Empty;
        purchased = false;
        buyButton.interactable = true;
        DeregisterCallbacks();
        Singleton<UIWidgetMaker>.GetInstance().DestroyWaitingScreen();

        var text = Services.GetInstance().GetI18NSupport().LocalizeString(BUY_ERROR_MESSAGE);
        Singleton<UIWidgetMaker>.GetInstance().MakeDialog(text);
    }

    private void OnPurchaseSuccess(string sku)
    {
        if (sku != workingSku)
            return;

        workingSku = string.Empty;
        Singleton<PromotionsManager>.GetInstance().BoughtPromotion(promotion);
        DeregisterCallbacks();
        Singleton<UIWidgetMaker>.GetInstance().DestroyWaitingScreen();
        // purchased stays true after a success, so Buy and Cancel stay blocked and what follows is
        // left to the overriding subclass.
        PromotionPurchased();
    }

    protected virtual void PromotionPurchased()
    {
    }

    private void RegisterCallbacks()
    {
        PlatformServices.OnPurchaseFailed += OnPurchaseFailed;
        PlatformServices.OnPurchaseSuccess += OnPurchaseSuccess;
    }

    private void DeregisterCallbacks()
    {
        PlatformServices.OnPurchaseFailed -= OnPurchaseFailed;
        PlatformServices.OnPurchaseSuccess -= OnPurchaseSuccess;
    }
}
