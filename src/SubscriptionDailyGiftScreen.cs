/*
 * Shows the daily subscription reward and grants it when claimed. Start loads or registers a saved
 * counter of past claims, reports the offer and locks the store button. Setup fills the labels
 * from the static daily amounts on SubscriptionDailyGiftController and binds the back button to
 * Claim. Claim consumes the reward in the store, counts it and starts a coroutine that grants
 * coins, gems and sticker packs in turn, waiting for each pack screen to close. It then unlocks
 * the store button, destroys this screen and invokes the callback.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TaldeDex;

public class SubscriptionDailyGiftScreen : MonoBehaviour
{
    /// <summary>
    /// Reuses saved data only when the key exists and its stored version equals SAVE_VERSION.
    /// Otherwise it starts a fresh Memento and registers that object under SAVE_KEY.
    /// </summary>
    private void InitializeBossMementoFromStorage()
    {
        IPersistentStorage persistentStorage = Services.GetInstance().GetPersistentStorage();
        if (persistentStorage.HasKey(SAVE_KEY) &&
            persistentStorage.GetKeyVersion(SAVE_KEY) == SAVE_VERSION)
        {
            this.memento = persistentStorage.Load<Memento>(SAVE_KEY, false);
        }
        else
        {
            this.memento = new Memento();
            persistentStorage.Register<Memento>(SAVE_KEY, this.memento, SAVE_VERSION,
                false);
        }
    }

    private static string SAVE_KEY = "SUSCRIPTIONDAILYREWARD";
    [System.Serializable]
    public class Memento
    {
        /// <summary>
        /// Number of claims so far. Claim increments it, and both analytics events put it in their
        /// labels.
        /// </summary>
        public int rewardsGiven = 0;
    }

    /// <summary>
    /// Called once at the very end of ClaimCoroutine, after the screen has been scheduled for
    /// destruction.
    /// </summary>
    private Action claimCallback;

    [SerializeField] private Button claimButton;

    [SerializeField] private Text coinsLabel;

    [SerializeField] private Text gemsLabel;

    [Space]
    [SerializeField] private Text dailyFreePacksLabel;

    [SerializeField] private Text dailyFriendPacksLabel;

    [SerializeField] private Text dailyRegularPacksLabel;

    [SerializeField] private Text dailySpecialPacksLabel;

    [SerializeField] private Text dailyMagicPacksLabel;

    [SerializeField] private Text dailyUltraPacksLabel;

    [SerializeField] private Text dailyTNTPacksLabel;

    [SerializeField] private Text dailyJumboPacksLabel;

    [SerializeField] private Text dailyPackOfPacksLabel;

    /// <summary>
    /// Source tag passed to the store when adding gems and to StickerManager when creating packs.
    /// </summary>
    private const string ORIGIN = "subscriptionDaily";

    [Space]
    [SerializeField] private GameObject tntPrefab;

    [SerializeField] private GameObject jumboPrefab;

    [SerializeField] private GameObject collectorPackPrefab;

    /// <summary>
    /// Set in Setup and read by Claim, so Setup must run before the first claim.
    /// </summary>
    private IGameDaily dailyGift;

    [Space]
    [SerializeField] private float zOffset = -1f;

    private BackButtonController backControl = new BackButtonController ();

    private const int SAVE_VERSION = 0;
    private Memento memento;

    void Start()
    {
        InitializeBossMementoFromStorage();
        Analytics analytics = Services.GetInstance().GetAnalytics();
        // Sent before this visit's claim, so with 3 earlier claims the label reads
        // "SubscriptionRewardOffered:3".
        analytics.SendEvent("SubscriptionReward", string.Format ("SubscriptionRewardOffered:{0}", this.memento.rewardsGiven),
            string.Format ("SubscriptionRewardOffered:{0} {1}", 
                "coins:" + SubscriptionDailyGiftController.dailyCoins, 
                "gems:" + SubscriptionDailyGiftController.dailyGems ));
        // Stays locked while the reward is pending. Only the end of ClaimCoroutine unlocks it.
        Singleton<StoreButton>.GetInstance().Lock(true);
    }

    public void Setup(IGameDaily dailyGift, Action claimCallback)
    {
        this.claimCallback = claimCallback;
        claimButton.gameObject.SetActive(true);
        this.dailyGift = dailyGift;

        if (coinsLabel)
        {
            // The label's own text is the format string. For example "{0} coins" with dailyCoins
            // 500 becomes "500 coins". After that the placeholder is gone, so a second Setup call
            // leaves the text unchanged.
            coinsLabel.text = string.Format(coinsLabel.text, SubscriptionDailyGiftController.dailyCoins);
        }

        if (gemsLabel)
        {
            gemsLabel.text = string.Format(gemsLabel.text, SubscriptionDailyGiftController.dailyGems);
        }

        // Each pack label is overwritten only when its count is above zero. A zero count keeps
        // whatever text the label already had.
        if (dailyFreePacksLabel != null)
        {
            if (SubscriptionDailyGiftController.dailyFreePacks > 0)
            {
                dailyFreePacksLabel.text = SubscriptionDailyGiftController.dailyFreePacks.ToString();
            }
        }

        if (dailyFriendPacksLabel != null)
        {
            if (SubscriptionDailyGiftController.dailyFriendPacks > 0)
            {
                dailyFriendPacksLabel.text = SubscriptionDailyGiftController.dailyFriendPacks.ToString();
            }
        }

        if (dailyRegularPacksLabel != null)
        {
            if (SubscriptionDailyGiftController.dailyRegularPacks > 0)
            {
                dailyRegularPacksLabel.text = SubscriptionDailyGiftController.dailyRegularPacks.ToString();
            }
        }

        if (dailySpecialPacksLabel != null)
        {
            if (SubscriptionDailyGiftController.dailySpecialPacks > 0)
            {
                dailySpecialPacksLabel.text = SubscriptionDailyGiftController.dailySpecialPacks.ToString();
            }
        }

        if (dailyMagicPacksLabel != null)
        {
            if (SubscriptionDailyGiftController.dailyMagicPacks > 0)
            {
                dailyMagicPacksLabel.text = SubscriptionDailyGiftController.dailyMagicPacks.ToString();
            }
        }

        if (dailyUltraPacksLabel != null)
        {
            if (SubscriptionDailyGiftController.dailyUltraPacks > 0)
            {
                dailyUltraPacksLabel.text = SubscriptionDailyGiftController.dailyUltraPacks.ToString();
            }
        }

        if (dailyTNTPacksLabel != null)
        {
            if (SubscriptionDailyGiftController.dailyTNTPacks > 0)
            {
                dailyTNTPacksLabel.text = SubscriptionDailyGiftController.dailyTNTPacks.ToString();
            }
        }

        if (dailyJumboPacksLabel != null)
        {
            if (SubscriptionDailyGiftController.dailyJumboPacks > 0)
            {
                dailyJumboPacksLabel.text = SubscriptionDailyGiftController.dailyJumboPacks.ToString();
            }
        }

        if (dailyPackOfPacksLabel != null)
        {
            if (SubscriptionDailyGiftController.dailyPackOfPacks > 0)
            {
                dailyPackOfPacksLabel.text = SubscriptionDailyGiftController.dailyPackOfPacks.ToString();
            }
        }

        // The back button claims the reward just as the claim button does.
        backControl.Setup(Claim);
    }

    public void Claim()
    {
        // Returns with nothing done while the daily gift reports no reward.
        if (!dailyGift.HaveReward())
        {
            return;
        }

        // Both claim paths are shut before the reward is consumed, so neither the back button nor
        // the claim button can start a second grant.
        backControl.Clear ();
        claimButton.interactable = false;
        Services.GetInstance().GetStore().ConsumeDaily(dailyGift);

        // Incremented after consuming, so the claimed event below reports the new total, for
        // example 3 becomes 4.
        this.memento.rewardsGiven ++;

        Analytics analytics = Services.GetInstance().GetAnalytics();
        analytics.SendEvent("SubscriptionReward", string.Format ("SubscriptionRewardClaimed:{0}", this.memento.rewardsGiven),
            string.Format ("SubscriptionRewardClaimed:{0} {1}", 
                "coins:" + SubscriptionDailyGiftController.dailyCoins, 
                "gems:" + SubscriptionDailyGiftController.dailyGems ));

        StartCoroutine(ClaimCoroutine());
    }

    private IEnumerator ClaimCoroutine()
    {
        if (SubscriptionDailyGiftController.dailyCoins > 0)
        {
            // The coins are credited and saved first. The bag then shows the total minus the gain
            // while the flying coin items animate from the claim button, and a one-second pause
            // follows.
            EventDispatcher.CoinGained (SubscriptionDailyGiftController.dailyCoins, false);
            
            EventDispatcher.SaveCurrency();

            CoinBag.CurrentCoinBag.ShowCoinsMinusQuantity(SubscriptionDailyGiftController.dailyCoins);
            Singleton<UIWidgetMaker>.GetInstance().MakeCurrencyItemsFromUI(SubscriptionDailyGiftController.dailyCoins, claimButton.transform.position, UiCurrencyItemsController.CurrencyType.Coins, zOffset);
            yield return new WaitForSeconds(1f);
        }
        if (SubscriptionDailyGiftController.dailyGems > 0)
        {
            // Gems go through the store under ORIGIN, and then the bag rereads its value from the
            // store before the same minus-and-animate display.
            Services.GetInstance().GetStore().AddVC("gems", SubscriptionDailyGiftController.dailyGems, ORIGIN);
            GemBag.CurrentGemBag.UpdateGemsFromStore();
            GemBag.CurrentGemBag.ShowGemsMinusQuantity(SubscriptionDailyGiftController.dailyGems);
            Singleton<UIWidgetMaker>.GetInstance().MakeCurrencyItemsFromUI(SubscriptionDailyGiftController.dailyGems, claimButton.transform.position, UiCurrencyItemsController.CurrencyType.Gems, zOffset);
            yield return new WaitForSeconds(1f);
        }

        // Holds only the free, friend, regular, special, magic and ultra packs, in that order.
        StickerPack[] rewardPacks = GetPacks();

        // The open-packs screen is given only the current pack on every pass while each pack's goodies
        // are granted one at a time, so a screen opens once for every pack that is not null.
        foreach(StickerPack rewardPack in rewardPacks)
        {
            if (rewardPack != null)
            {
                // The pack's goodies are granted before its open-packs screen appears.
                Singleton<StickerManager>.GetInstance().GetStickerPackGoodies(rewardPack, true);

                // The close callback clears this flag, and the loop below polls it every frame, so
                // the next pack waits until this screen closes.
                bool waiting = true;

                Singleton<UIWidgetMaker>.GetInstance().MakeOpenPacksScreen (new StickerPack[] { rewardPack }, false, true,
                    () =>
                        {
                            //HERE CLOSE CALLBACK, BUT WE CLOSE WHEN PACKS ARE OPENED
                            waiting = false;
                        }); 

                // Esperando a que se cierren las pantallas
                while (waiting)
                {
                    yield return null;
                }
            }
        }

        yield return new WaitForSeconds(0.5f);

        // TNT, jumbo and pack-of-packs screens follow, one screen per count, each run as a nested
        // coroutine that must finish before the next starts.
        for (int i = 0; i < SubscriptionDailyGiftController.dailyTNTPacks; i++)
        {
            yield return StartCoroutine(ShowOpenPackScreen(tntPrefab, StickerPack.PackType.TNT));
        }

        for (int i = 0; i < SubscriptionDailyGiftController.dailyJumboPacks; i++)
        {
            yield return StartCoroutine(ShowOpenPackScreen(jumboPrefab, StickerPack.PackType.JUMBO));
        }

        for (int i = 0; i < SubscriptionDailyGiftController.dailyPackOfPacks; i++)
        {
            yield return StartCoroutine(ShowOpenPackScreen(collectorPackPrefab, StickerPack.PackType.PACK_OF_PACKS));
        }

        // Currency is saved again after all pack screens have closed.
        EventDispatcher.SaveCurrency();
        yield return new WaitForSeconds(0.3f);

        Singleton<StoreButton>.GetInstance().Lock(false);
        // Unity defers the destruction to the end of the frame, so the callback below still runs
        // from this coroutine.
        Destroy(gameObject);

        if (claimCallback != null)
        {
            claimCallback();
        }
    }

    /// <summary>
    /// Asks StickerManager for one pack per daily count, grouped by type in a fixed order. For
    /// example 1 free and 2 regular packs give a three-element array: free, regular, regular.
    /// </summary>
    private StickerPack[] GetPacks()
    {
        List<StickerPack> rewardPacks = new List<StickerPack>();

        for (int i = 0; i < SubscriptionDailyGiftController.dailyFreePacks; i++)
        {
            rewardPacks.Add(Singleton<StickerManager>.GetInstance().GetStickerPack(StickerPack.PackType.FREE, ORIGIN, 0));
        }

        for (int i = 0; i < SubscriptionDailyGiftController.dailyFriendPacks; i++)
        {
            rewardPacks.Add(Singleton<StickerManager>.GetInstance().GetStickerPack(StickerPack.PackType.FRIEND, ORIGIN, 0));
        }

        for (int i = 0; i < SubscriptionDailyGiftController.dailyRegularPacks; i++)
        {
            rewardPacks.Add(Singleton<StickerManager>.GetInstance().GetStickerPack(StickerPack.PackType.REGULAR, ORIGIN, 0));
        }

        for (int i = 0; i < SubscriptionDailyGiftController.dailySpecialPacks; i++)
        {
            rewardPacks.Add(Singleton<StickerManager>.GetInstance().GetStickerPack(StickerPack.PackType.SPECIAL, ORIGIN, 0));
        }

        for (int i = 0; i < SubscriptionDailyGiftController.dailyMagicPacks; i++)
        {
            rewardPacks.Add(Singleton<StickerManager>.GetInstance().GetStickerPack(StickerPack.PackType.MAGIC, ORIGIN, 0));
        }

        for (int i = 0; i < SubscriptionDailyGiftController.dailyUltraPacks; i++)
        {
            rewardPacks.Add(Singleton<StickerManager>.GetInstance().GetStickerPack(StickerPack.PackType.ULTRA, ORIGIN, 0));
        }

        return rewardPacks.ToArray();
    }

    private IEnumerator ShowOpenPackScreen(GameObject prefab, StickerPack.PackType packType)
    {
        // Waits on the returned object. Unity's null comparison turns true once it is destroyed,
        // and a null result ends the wait at once.
        GameObject screen = Singleton<UIWidgetMaker>.GetInstance().MakeBuyPacksScreen (null, prefab, packType, null);

        // Esperando a que se cierre la pantalla
        while (screen != null)
        {
            yield return null;
        }
    }

}
