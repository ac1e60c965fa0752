/*
 * Promotion screen for bundle offers: it shows the coin and gem amounts, pauses audio and plays
 * special music on setup. After a purchase it grants every reward at once, then plays the buy
 * animation and shows, in order, the currency fly-outs, the sticker-pack opening screen and one
 * screen per extra TNT, jumbo or collector pack. At the end it destroys itself. While the screen
 * exists it holds the Album sticker-check counter raised by one.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class PromoBundleScreen : GenericPromoScreen
{
  [SerializeField]
  private Transform currencySpawnPos;
  [Space]
  [SerializeField]
  private Text coinsLabel;
  [SerializeField]
  private Text gemsLabel;

  [Space]
  [SerializeField]
  private GameObject tntPrefab;
  [SerializeField]
  private GameObject jumboPrefab;
  [SerializeField] 
  private GameObject collectorPackPrefab;

  private Animator screenAnimator;
  private static int buyHash = Animator.StringToHash("Buy");

  [SerializeField]
  private float buyAnimationWaitTime = 1.0f;
  [SerializeField]
  private float currencyDelay = 0.5f; 
  private const string PAUSE_ALL = "pause_all";
  private const string MUSIC_PACK_OPENING_SPECIAL = "music_pack_opening_special";

  protected override void Start()
  {
    base.Start();
    // This increment is matched by the decrement in OnDestroy, which then runs CheckForSticker.
    if (Album.GetInstance() != null)
      Album.GetInstance().checkStickersCounter += 1;
  }

  public override void ConfigureScreen(Promotion promo, PromotionScreen.Source source)
  {
    base.ConfigureScreen(promo, source);

    screenAnimator = GetComponent<Animator>();

    PromoBundleContent bundleContent = promo.GetBundleContent();
    if (bundleContent != null)
    {
      if (coinsLabel != null)
      {
        coinsLabel.text = bundleContent.coins.ToString();
      }

      if (gemsLabel != null)
      {
        gemsLabel.text = bundleContent.gems.ToString();
      }
    }

      // The shared pause counter keeps pause_all from being sent again while another screen
      // already paused audio.
      if (WwiseSetSwitch.pauseCounter < 1)
      {
          WwiseEventManager.SendSFXEvent(PAUSE_ALL, gameObject);
          WwiseSetSwitch.pauseCounter++;
      }

      WwiseEventManager.SendSFXEvent(MUSIC_PACK_OPENING_SPECIAL, gameObject);
  }

  protected override void PromotionPurchased()
  {
    base.PromotionPurchased();
    StartCoroutine(OpenBundle());
  }

  protected override void OnDestroy()
  {
    if (Album.GetInstance() != null)
    {
      Album.GetInstance().checkStickersCounter -= 1;
      Album.GetInstance().CheckForSticker();
    }
    base.OnDestroy();
  }

  /// <summary>
  /// Each step waits for the one before, using real-time waits so a zero time scale does not stall
  /// the sequence.
  /// </summary>
  private IEnumerator OpenBundle()
  {
    int coins = 0;
    int gems = 0;
    // Rewards, currency and analytics are all granted before any animation plays.
    StickerPack[] packs = CollectStickersReward(promotion, out coins, out gems);

    //Play the buy animation, and wait for it to be over before continuing
    //the rest of the code.
    screenAnimator.SetTrigger(buyHash);
    yield return new WaitForSecondsRealtime(buyAnimationWaitTime);

    // Spawn Coins/Gems according to bundle content
    if (coins > 0)
    {
      yield return StartCoroutine(SpawnCoins(coins));
    }

    if (gems > 0)
    {
      yield return StartCoroutine(SpawnGems(gems));
    }

    // Show sticker packs
    yield return StartCoroutine(ShowStickerPacksScreen(packs));

    // Spawn additionnal packs
    PromoBundleContent bundleContent = promotion.GetBundleContent();

    // One pack-opening screen per extra pack, each one waiting until the previous screen has
    // closed.
    for (int i = 0; i < bundleContent.tntAmount; i++)
    {
      yield return StartCoroutine(ShowOpenPackScreen(tntPrefab, StickerPack.PackType.TNT));
    }

    for (int i = 0; i < bundleContent.jumboAmount; i++)
    {
      yield return StartCoroutine(ShowOpenPackScreen(jumboPrefab, StickerPack.PackType.JUMBO));
    }

    for (int i = 0; i < bundleContent.collectorPackAmount; i++)
    {
      yield return StartCoroutine(ShowOpenPackScreen(collectorPackPrefab, StickerPack.PackType.PACK_OF_PACKS));
    }

    Destroy();
  }

  /// <summary>
  /// Builds the packs in a fixed order (Floyd, premade, regular, special, magic, ultra), skipping
  /// any null result. It then unlocks and reports each pack, credits coins and gems and saves. The
  /// out amounts stay 0 for any currency the bundle lacks.
  /// </summary>
  private StickerPack[] CollectStickersReward(Promotion promo, out int coins, out int gems)
  {
    coins = 0;
    gems = 0;

    List<StickerPack> packList = new List<StickerPack>();

    // Add all the floyd pack already populated
    PromoBundleContent content = promo.GetBundleContent();
    for (int i = 0; i < content.floydPacksAmount; i++)
    {
      StickerPack newPack = StickerManager.GetInstance().GetStickerPack(StickerPack.PackType.FLOYD, "promo");
      if (newPack != null)
        packList.Add(newPack);
    }

    // Additional packs which don't need to be populated (aka: Premadecardpack)
    for (int i = 0; i < content.additionalPacks.Length; i++)
    {
      // --- NOTE --- 
      // This does not seem to be used, but the origin of the pack
      // is needed for the analytics, or it could be deducted from the packtype
      // with if inside the get.
      if (content.additionalPacks[i] == null)
        continue;

      // Premade packs are filled here, not drawn from the sticker manager.
      StickerPack newPack = content.additionalPacks[i].Populate("promo");
      if (newPack != null)
      {
        packList.Add(newPack);
      }
    }

    // Add the list of regular pack
    for (int i = 0; i < content.regularPacksAmount; i++)
    {
      StickerPack newPack = StickerManager.GetInstance().GetStickerPack(StickerPack.PackType.REGULAR, "promo");
      if (newPack != null)
        packList.Add(newPack);
    }

    for (int i = 0; i < content.specialPacksAmount; i++)
    {
      StickerPack newPack = StickerManager.GetInstance().GetStickerPack(StickerPack.PackType.SPECIAL, "promo");
      if (newPack != null)
        packList.Add(newPack);
    }

    for (int i = 0; i < content.magicPacksAmount; i++)
    {
      StickerPack newPack = StickerManager.GetInstance().GetStickerPack(StickerPack.PackType.MAGIC, "promo");
      if (newPack != null)
        packList.Add(newPack);
    }

    for (int i = 0; i < content.ultraPacksAmount; i++)
    {
      StickerPack newPack = StickerManager.GetInstance().GetStickerPack(StickerPack.PackType.ULTRA, "promo");
      if (newPack != null)
        packList.Add(newPack);
    }

    StickerPack[] packs = packList.ToArray();

    // Unlock stickers
    TaldeDex.IAnalytics analytics = TaldeDex.Services.GetInstance().GetAnalytics();

    string origin = string.Empty;
    string eventName = string.Empty;
    long eventValue = 0;

    // Each pack's stickers are granted and one "Packs" analytics event is sent with its sticker
    // count.
    for (int i = 0; i < packs.Length; i++)
    {
      StickerManager.GetInstance().GetStickerPackGoodies(packs[i]);

      // For example, a REGULAR pack with origin "promo" reports "EarnedPack:promo" and
      // "Pack:REGULAR".
      origin = string.Format("EarnedPack:{0}", packs[i].origin);
      eventName = string.Format("Pack:{0}", packs[i].packType.ToString());
      eventValue = packs[i].GetTotalStickerAmount();

      analytics.SendEvent("Packs", origin, eventName, eventValue);
    }

    // Add remaining currencies
    if (content.coins > 0)
    {
      // The currency is credited here; SpawnCoins and SpawnGems only animate it.
      EventDispatcher.CoinGained(content.coins, false);
      coins = content.coins;
    }

    if (content.gems > 0)
    {
      EventDispatcher.GemGifted(content.gems, string.Empty, false);
      gems = content.gems;
    }

    // Save
    EventDispatcher.SaveCurrency();

    return packs;
  }

  /// <summary>
  /// Spawns the coin fly-out from the spawn point to the coin bag, then waits currencyDelay before
  /// the next step.
  /// </summary>
  private IEnumerator SpawnCoins(int amount)
  {
    Singleton<UIWidgetMaker>.GetInstance().MakeCurrencyItemsFromUI(amount, currencySpawnPos.position, UiCurrencyItemsController.CurrencyType.Coins, 0, CoinBag.CurrentCoinBag.GetCoinsFinalPos());
    yield return new WaitForSecondsRealtime(currencyDelay);
  }

  private IEnumerator SpawnGems(int amount)
  {
    Singleton<UIWidgetMaker>.GetInstance().MakeCurrencyItemsFromUI(amount, currencySpawnPos.position, UiCurrencyItemsController.CurrencyType.Gems, 0, GemBag.CurrentGemBag.GetGemsFinalPos());
    yield return new WaitForSecondsRealtime(currencyDelay);
  }

  private IEnumerator ShowStickerPacksScreen(StickerPack[] packs)
  {
    // A destroyed Unity object compares equal to null, so this loop lasts until the pack screen
    // closes itself.
    GameObject screen = Singleton<UIWidgetMaker>.GetInstance().MakeOpenPacksScreen(packs, true);
    while (screen != null)
    {
      yield return null;
    }
  }

  private IEnumerator ShowOpenPackScreen(GameObject prefab, StickerPack.PackType packType)
  {
    GameObject screen = Singleton<UIWidgetMaker>.GetInstance().MakeBuyPacksScreen(null, prefab, packType, null);
    while (screen != null)
    {
      yield return null;
    }
  }
}
