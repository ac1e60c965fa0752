/*
 * Sells the store product named by SKU from a UI button. On start it shows the listing's display
 * price. A press logs an analytics event and starts a purchase through a BuyProductHandler held in
 * productBuyer, which is the single pending purchase and blocks further presses until it is
 * cleared. When a currency exchange is needed, a dialog runs first and its callback either
 * proceeds or cancels. Success and failure callbacks are matched against the handler's workingSku;
 * success plays a sound and a timed buy animation while the screen is locked.
 */
using TaldeDex;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class BuyBoosterButton : MonoBehaviour
{
    /// <summary>
    /// Animator parameter ids are hashed once and shared by every instance.
    /// </summary>
    public static int boughtHash = Animator.StringToHash("Bought");
    public static int buyHash = Animator.StringToHash("Buy");
    public static int offsetHash = Animator.StringToHash("Offset");
    private bool owned = false;
    [SerializeField]
    private string purchaseSfxId = "ui_purchase";
    private BuyProductHandler productBuyer = null;
    [SerializeField]
    private string analyticScreen;
    [SerializeField]
    private string analyticAction;
    [SerializeField]
    private string analyticLabel;
    public string BUY_ERROR_MESSAGE;
    public float animatorOffset = 0.3f;
    [SerializeField]
    private float buyAnimDur = 2f;
    public Button buyBtn;
    public Animator animator;
    public string SKU;
    public Text priceLabel;

    private void Start()
    {
        Initialize();
    }

    public virtual void Initialize()
    {
        ProductListing productListing = Services.GetInstance().GetStore().GetProductListing(SKU);
        priceLabel.text = productListing.displayPrice;
    }

    public void Buy()
    {
        // Analytics is sent before the purchase attempt, so it is logged even when Buy(string)
        // returns early because a purchase is still pending.
        Services.GetInstance().GetAnalytics().SendEvent(analyticScreen, analyticAction, analyticLabel, 0L);

        Buy(SKU);
        animator.SetFloat(offsetHash, animatorOffset);
        animator.SetBool(boughtHash, owned);
    }

    private void Buy(string sku)
    {
        // productBuyer is cleared only by a callback or a cancelled exchange dialog, so a second
        // press while it is set does nothing.
        if(productBuyer != null)
        {
            return;
        }

        // The button is re-enabled only on failure or on a cancelled exchange; the success path
        // leaves it disabled.
        buyBtn.interactable = false;

        if(string.IsNullOrEmpty(sku))
        {
            OnPurchaseSuccess(sku);
        }
        else
        {
            productBuyer = new BuyProductHandler(sku, new PlatformServices.PurchaseSuccess(OnPurchaseSuccess), new PlatformServices.PurchaseFailed(OnPurchaseFailed));

            productBuyer.SetCurrencyExchangeAnimation(buyBtn.transform.position, transform.parent.position);

            if(productBuyer.currencyExchangeRequired)
            {
                // A positive gemsGainCount picks the gem or plutonium dialog by the handler's
                // currency string; otherwise the coins dialog shows gemsPrice and coinsGainCount.
                if(0 < productBuyer.gemsGainCount)
                {
                    if(productBuyer.currency == "gems")
                        Singleton<UIWidgetMaker>.GetInstance().MakeBuyGemsDialog(DialogCallbackExchange, productBuyer.gemsGainCount, productBuyer.monyDisplayPrice, false);
                    else
                        Singleton<UIWidgetMaker>.GetInstance().MakeNotEnoughPlutoniumDialog(DialogCallbackExchange, productBuyer.gemsGainCount, productBuyer.monyDisplayPrice, false);
                }
                else
                {
                    Singleton<UIWidgetMaker>.GetInstance().MakeNotEnoughCoinsDialog(DialogCallbackExchange, productBuyer.gemsPrice, productBuyer.coinsGainCount, false);
                }
            }
            else
            {
                productBuyer.Buy();
            }
        }
    }

    private void DialogCallbackExchange(DialogController.ExitState state, string inputString)
    {
        // Ok continues with the same handler; any other exit state drops it, re-enables the button
        // and opens shop screen 0.
        if ( state == DialogController.ExitState.Ok )
        {
            productBuyer.Buy();
        }
        else
        {
            productBuyer = null;
            buyBtn.interactable = true;
            Singleton<UIWidgetMaker>.GetInstance().MakeShopScreen(0);
        }
    }

    private void OnPurchaseFailed(string sku)
    {
        // Callbacks for another SKU, or arriving after the handler was dropped, are ignored.
        if(productBuyer == null || sku != productBuyer.workingSku)
        {
            return;
        }

        productBuyer = null;
        buyBtn.interactable = true;
    }

    public virtual void OnPurchaseSuccess(string sku)
    {
        if(productBuyer == null || sku != productBuyer.workingSku)
        {
            return;
        }

        // Clearing the handler lets Buy(string) accept a new purchase.
        productBuyer = null;

        AkSoundEngine.PostEvent(purchaseSfxId, gameObject);
        StartCoroutine(PlayBuyAnimation(buyAnimDur));
    }

    private IEnumerator PlayBuyAnimation(float delay)
    {
        animator.SetTrigger(buyHash);

        // The lock lasts delay seconds of real time, unaffected by Time.timeScale; with the
        // default buyAnimDur that is 2 seconds.
        Singleton<UIWidgetMaker>.GetInstance().LockScreen(true, UIWidgetMaker.Order.Last);

        yield return new WaitForSecondsRealtime(delay);

        Singleton<UIWidgetMaker>.GetInstance().LockScreen(false, UIWidgetMaker.Order.Last);
    }
}
