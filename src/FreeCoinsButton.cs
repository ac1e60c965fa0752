/*
 * Shows a free-coins button backed by a rewarded video ad, and hides it when no ad will show or
 * when, off the shop screen, the promos button is active. The ad handle is requested again every
 * UPDATE_TIME seconds of unscaled time, except while an ad is running. Pressing the button records
 * the current coin count and shows the ad. The platform reward callback then takes the coins
 * gained as the difference from that count, animates them, and sends an analytics event tagged
 * with where the reward was claimed.
 */
using UnityEngine;
using UnityEngine.UI;
using TaldeDex;

public class FreeCoinsButton : MonoBehaviour
{
    private const string ADREWARD_ID = "reward_coins";
    private const string ADREWARD_SKU = "gemreward.coins";
    /// <summary>
    /// Seconds of unscaled time between the automatic refreshes that Update triggers.
    /// </summary>
    private const float UPDATE_TIME = 30;

    [SerializeField] private bool onShopScreen;
    [SerializeField] private GameObject promosButton;
    [SerializeField] private Image background;

    private IAdHolder adFreeCoins;
    private CanvasGroup canvasGroup;
    private float lastUpdateTime = -1;
    /// <summary>
    /// True from Show until a reward or AdEnded arrives; it pauses the periodic refresh and lets
    /// VideoAdReward accept only a reward this button asked for.
    /// </summary>
    private bool working;

    /// <summary>
    /// Coin count taken just before the ad is shown; VideoAdReward subtracts it from the count read
    /// after CurrencyBought.
    /// </summary>
    private int prevCoins = -1;

    //REPOSITION
    public int positionWhenNoPromo;
    public int positionWhenPromo;


    private void Start()
    {
        canvasGroup = GetComponent<CanvasGroup> ();
        PlatformServices.OnGotVideoAdReward += VideoAdReward;
        PlatformServices.OnAdEnded += AdEnded;
        UpdateButton();
    }

    private void OnDestroy()
    {
        PlatformServices.OnGotVideoAdReward -= VideoAdReward;
        PlatformServices.OnAdEnded -= AdEnded;
    }

    private void Update ()
    {
        // Unscaled time keeps the refresh going while the game's time scale is changed; with
        // lastUpdateTime at 10, the next refresh comes on the first frame after 40.
        if (!working && Time.unscaledTime - lastUpdateTime > UPDATE_TIME)
        {
            UpdateButton();
        }

        if (promosButton != null)
        {
            // GetComponentInChildren checks this GameObject first, so this resolves to the
            // button's own Transform, and only its local y is changed below.
            Transform rectTransform = GetComponentInChildren<Transform>();

            if (promosButton.activeSelf)
            {
                rectTransform.localPosition = new Vector3(rectTransform.localPosition.x, positionWhenPromo, rectTransform.localPosition.z);
            }
            else
            {
                rectTransform.localPosition = new Vector3(rectTransform.localPosition.x, positionWhenNoPromo, rectTransform.localPosition.z);
            }
            
        }
        
    }


	public void GetFreeCoins()
	{
        // Requests the handle again so that WillShow reflects availability at the moment of the
        // press.
        UpdateButton();
        if(adFreeCoins!= null && adFreeCoins.WillShow()) {
            prevCoins = CoinBag.CurrentCoinBag.GetCoins();
            working = true;
            adFreeCoins.Show();
        }
    }


    private void UpdateButton()
    {
        adFreeCoins = Services.GetInstance().GetAdNetwork().RequestAd(ADREWARD_ID);
        lastUpdateTime = Time.unscaledTime;
        
        bool canShow = (adFreeCoins != null && adFreeCoins.WillShow());

        // Off the shop screen promosButton is read without a null check, so it must be assigned
        // there; an active promos button hides this one.
        if (!onShopScreen)
        {
            if(promosButton.activeSelf == true)
            {
                canShow = false;
            }
        }
        
        // Hidden means invisible, not interactable and not a raycast target, while the GameObject
        // itself stays active.
        canvasGroup.alpha = canShow ? 1 : 0;
        canvasGroup.interactable = canShow;
        background.raycastTarget = canShow;
    }

    private void AdEnded()
    {
        // An ad closed without its reward ends the wait too, so the periodic refresh resumes.
        working = false;
    }

    private void VideoAdReward(string sku)
    {
        // Rewards with another SKU, or arriving while no ad from this button is pending, are
        // ignored, but the button is still refreshed below.
        if(sku == ADREWARD_SKU && working)
        {
            working = false;
            // Coins are read after this dispatch, so the difference is the reward: 120 before and
            // 170 after gives a quantity of 50.
            EventDispatcher.CurrencyBought();
            int newCoins = CoinBag.CurrentCoinBag.GetCoins();
            int quantity = newCoins - prevCoins;

            Vector3 destination = UIWidgetMaker.GetInstance().transform.position;

            // The label is set back by the reward amount while quantity coin items fly toward the
            // widget maker's position.
            CoinBag.CurrentCoinBag.ShowCoinsMinusQuantity(quantity);
            UIWidgetMaker.GetInstance().MakeCurrencyItemsFromUI( quantity, destination, UiCurrencyItemsController.CurrencyType.Coins, 0);


            // The tag is FreeCoinsStore if a shop is open, otherwise FreeCoinsContinue if any
            // avatar has spawned, otherwise FreeCoinsMainMenu.
            string rewardLocation = string.Empty;
            if(UIWidgetMaker.GetInstance().GetCurrentShop() != null)
            {
                rewardLocation = "RewardedAd:FreeCoinsStore";
            }
            else
            {
                if(AvatarSpawner.GetInstance().spawnedAvatars > 0)
                {
                    rewardLocation = "RewardedAd:FreeCoinsContinue";
                }
                else
                {
                    rewardLocation = "RewardedAd:FreeCoinsMainMenu";
                }
            }

            Services.GetInstance().GetAnalytics().SendEvent("VideoAd","RewardedAd", rewardLocation);

        }

        UpdateButton();
    }
    
}
