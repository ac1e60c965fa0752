using System.Collections;
using TaldeDex;
using UnityEngine;

/// <summary>
/// This script is responsible for the behaviors of the chests. Chests are objects
/// that appear after defeating each boss. Their behaviors are opening, 
/// sending coins/gems, granting sticker packs and pause the game when opened.
/// 
/// </summary>
public class Chest : MonoBehaviour, IPoolable {
    #region ANIMATION_CONSTANTS
    /// <summary>
    /// Hashes are computed once per instance, so animator calls avoid string lookups.
    /// </summary>
    int openHash = Animator.StringToHash("Open");
    int openPlutoniumsHash = Animator.StringToHash("OpenPlutoniums");
    int idleHash = Animator.StringToHash("ChestIdle");

    int onOpenBlobPack = Animator.StringToHash("OnOpenBlobPack");
    private const string GEM_TYPE = "gems";
    private const string COINS_TYPE = "coins";
    private const string REWARD_LOCATION = "boss_chest"; // local string, no need for localization

    private const float openPlutoniumDelay = 0.2f;
    private const float plutoniumBarsDelay = 0.1f;
    private const float addPlutoniumsDelay = 1f;

    private const float openCoinsDelay = 0.2f;
    private const float coinsDelay = 0.1f;
    private const float addCoinsDelay = 1f;
    #endregion
    #region SERIALIZE_FIELDS

    /// <summary>
    /// This value is static and not serialized. Only the static constructor's remote processing can
    /// change it from its default.
    /// </summary>
    [TaldeDex.GameDesignParam("LEVEL", Help = "Max amount of gems a chest can give.")]
    private static int chestGemCap = 1000000;
    [TaldeDex.GameDesignParam("LEVEL", Help = "How much more coins you will get after defeating the boss number N.")]
    [SerializeField]
    private int coinsIncrementPerBoss = 100;
    [TaldeDex.GameDesignParam("LEVEL", Help = "Base amount of coins you will get after killing the boss N.")]
    [SerializeField]
    private int coinsBasePerBoss = 100;

    [TaldeDex.GameDesignParam("LEVEL", Help = "How much gems are inside the chest.")]
    [SerializeField]
    private int gemAmount;

    [SerializeField]
    private float wideScreenTime;
    [SerializeField]
    private float plutoniumAppearDelay;
    [SerializeField]
    private Animator animator;
    [SerializeField]
    private GameObject plutoniumLabelPrefab;
    [SerializeField]
    private GameObject coinsLabelPrefab;
    [SerializeField]
    private GameObject[] plutoniumBarsPrefabs;
    [SerializeField]
    private GameObject[] coinArtPrefabs;
    [SerializeField]
    private Transform plutoniumLabelOrigin;
    [SerializeField]
    private Dropper dropper;

    [SerializeField]
    bool dropFirstStickerPack;
    [SerializeField]
    StickerPack.PackType firstStickerPack;
    [SerializeField]
    FixedStickerPackSO overrideFirstStickerPack;

    [TaldeDex.GameDesignParam("LEVEL", Help = "Probability of this chest to give to the player a REGULAR pack.")]
    [SerializeField]
    private float regularPackChance = 0.25f;
    [TaldeDex.GameDesignParam("LEVEL", Help = "Probability of this chest to give to the player a SPECIAL pack.")]
    [SerializeField]
    private float specialPackChance = 0.25f;
    [TaldeDex.GameDesignParam("LEVEL", Help = "Probability of this chest to give to the player a MAGIC pack.")]
    [SerializeField]
    private float magicPackChance = 0.25f;
    [TaldeDex.GameDesignParam("LEVEL", Help = "Probability of this chest to give to the player a ULTRA pack.")]
    [SerializeField]
    private float ultraPackChance = 0.25f;

    [SerializeField]
    private bool tutoChest;

    #endregion

    //Initialized internally
    private TaldeDex.IStore store;
    private GemBag gemBag;
    private PlayerInput playerInput;
    private TimeScaleHandler timeHandler;
    private WidescreenBorders animationBorders;
    private bool stickerScreenOpened;
    private bool forward;
    private bool rewardGiven;
    private static int avatarsLayer;
    private static bool layerInitialized;

    StickerPack stickersPack;

    /// <summary>
    /// Runs once before the first Chest is used, so remote design values apply to every chest.
    /// </summary>
    static Chest() {
        TaldeDex.RemoteGameDesign.ProcessStaticParams(typeof(Chest));
    }

    void Awake() {
        animationBorders = FindObjectOfType<WidescreenBorders>();
        timeHandler = Singleton<TimeScaleHandler>.GetInstance();

        //Caching of Avatar layer hash
        if (!layerInitialized) {
            avatarsLayer = LayerMask.NameToLayer("Avatars");
            layerInitialized = true;
        }

        rewardGiven = false;
        forward = true;
    }

    void Start() {
        store = TaldeDex.Services.GetInstance().GetStore();
        gemBag = GemBag.CurrentGemBag;
    }

    /// <summary>
    /// These handlers are paired with the removals in PoolOnDestroy. The pack screen handlers are
    /// added only when the chest opens.
    /// </summary>
    public void PoolAwake(bool firstTime) {
        animator.Play(idleHash);
        EventDispatcher.onStartRewind += Rewind;
        EventDispatcher.onStartReplay += Replay;

    }

    public void PoolStart(bool firstTime) {
        forward = true;

    }

    public void PoolOnDestroy(bool realDestroy) {
        rewardGiven = false;
        EventDispatcher.onStartRewind -= Rewind;
        EventDispatcher.onStartReplay -= Replay;
        EventDispatcher.onPackScreenOpen -= PackScreenOpen;
        EventDispatcher.onPackScreenClose -= PackScreenClose;
    }

    /// <summary>
    /// Each pack screen handler removes itself, so it fires once per opening.
    /// </summary>
    private void PackScreenOpen() {
        playerInput.enabled = false;
        stickerScreenOpened = true;
        EventDispatcher.onPackScreenOpen -= PackScreenOpen;
    }

    private void PackScreenClose() {
        playerInput.enabled = true;
        stickerScreenOpened = false;
        EventDispatcher.onPackScreenClose -= PackScreenClose;
    }

    private void Replay() {
        forward = true;
    }

    private void Rewind() {
        forward = false;
    }

    private void OnTriggerEnter(Collider collider) {
        // Touching the chest during a rewind neither opens it nor spends the reward.
        if (!forward) {
            return;
        }
        //Check if the entity colliding is the player
        if (collider.gameObject.layer == avatarsLayer && collider.GetComponent<Avatar>().isPlayerControlled) {
            StartCoroutine(OpenChest());
        }
    }

    /// <summary>
    /// The coroutine in charge of the chest's opening and reward logic.
    /// </summary>
    private IEnumerator OpenChest() {
        //the reward can only be given once
        if (rewardGiven) {
            yield break;
        }

        Singleton<LevelInfo>.GetInstance().GetLevelGenerator().ConsumeBossRund();

        // This is set before the first yield, so a second trigger while the opening delay runs
        // exits at the check above.
        rewardGiven = true;

        //Stop time, enable sine wave effect and deactivate inputs
        ActivateWidescreen();

        AkSoundEngine.PostEvent("env_chest_open", this.gameObject); //SOUND: chest open

        // Realtime waits ignore Time.timeScale, so they still elapse after time has been stopped.
        yield return new WaitForSecondsRealtime(openPlutoniumDelay);
        //Play chest open animation
        if (store.CanGiftVC(GEM_TYPE, gemAmount) && CheckGemsBag()) {
            animator.SetTrigger(openPlutoniumsHash);
        }
        else {
            animator.SetTrigger(openHash);
        }

        //if it's the first boss, give a fixed sticker pack
        if (Singleton<LevelInfo>.GetInstance().GetBossNumberByType() < 1 && dropFirstStickerPack) {
            // get from asset
            if (overrideFirstStickerPack == null) {
                stickersPack = Singleton<StickerManager>.GetInstance().GetStickerPack(firstStickerPack, origin: "chest");  
            } else {
                stickersPack = overrideFirstStickerPack.Populate(overrideFirstStickerPack.stickers.Length, "chest");
            }
        }
        else {
            //Check if there's a sticker pack inside the chest (not first time)
            stickersPack = Singleton<StickerManager>.GetInstance().GetBossFixedStickerPack();

            // With no boss fixed pack available, a random pack is rolled from the four serialized
            // chances.
            if (stickersPack == null) {
                stickersPack = Singleton<StickerManager>.GetInstance().GetRandomStickerPackWithChances(
                    regularPackChance, specialPackChance, magicPackChance, ultraPackChance, "chest");
            }
        }

        // Trigger tutorial event if the received pack is blob type.
        if (stickersPack.packType == StickerPack.PackType.BLOB) {
            if (TutorialManager.GetInstance() != null) {
                TutorialManager.GetInstance().SetTrigger(onOpenBlobPack);
            }  
        }

        // For example, origin "chest" with type BLOB sends "EarnedPack:chest" and "Pack:BLOB".
        string eventAction = string.Format("EarnedPack:{0}", stickersPack.origin);
        string eventLabel = string.Format("Pack:{0}", stickersPack.packType.ToString());
        long eventValue = stickersPack.GetTotalStickerAmount();
        Services.GetInstance().GetAnalytics().SendEvent("Packs", eventAction, eventLabel, eventValue);

        // Subscribed before the goodies are granted, so input is blocked as soon as the pack
        // screen opens.
        EventDispatcher.onPackScreenOpen += PackScreenOpen;
        EventDispatcher.onPackScreenClose += PackScreenClose;

        // The pack's stickers, coins and gems are granted here (GetStickerPackGoodies). The pack
        // itself is handed over later, in DropStickerPack.
        Singleton<StickerManager>.GetInstance().GetStickerPackGoodies(stickersPack);
        
        if (tutoChest) {
            Services.GetInstance().GetAnalytics().SendEvent("Tutorial", "TutoLevel4", "Tuto4Chest", 0);
        }
    }

    /// <summary>
    /// Prepares to deactivate the wideScreen effect.
    /// </summary>
    public void DeactivateWidescreen() {
        //Disable widescreen border
        animationBorders.DeactivateWidescreen(OnWidescreenDeactivated, 1f);
    }

    /// <summary>
    /// Prepares to activate the wideScreen effect, stop time 
    /// and disable user inputs.
    /// </summary>
    private void ActivateWidescreen() {
        // Cached here and reused by the pack screen handlers and OnWidescreenDeactivated, which
        // all rely on this having run first.
        playerInput = Avatar.GetInputControlledAvatar().GetComponent<PlayerInput>();
        //Disable player control
        playerInput.enabled = false;

        //Move widescreen canvas to gem bag sibling index in order to draw gems over it, thus
        //making them visible.
        var siblingIndex = gemBag.transform.parent.GetSiblingIndex();
        // Putting the borders at the gem bag canvas index draws them under the gem bag, so the
        // gems stay visible.
        animationBorders.transform.SetSiblingIndex(siblingIndex);

        //Activate widescreen border
        animationBorders.ActivateWidescreen();

        //Stop time
        timeHandler.StopTime();
    }

    /// <summary>
    /// Prepares to go back to the normal state of the game (reallow inputs and start time).
    /// </summary>
    private void OnWidescreenDeactivated() {

        //Return time to normal
        timeHandler.StartTime();

        //Allow player control only if the sticker screen is not opened
        if (!stickerScreenOpened) {
            playerInput.enabled = enabled;
        }

        //Move the wideScreen canvas back to the last sibling position.
        animationBorders.transform.SetAsLastSibling();
    }

    /// <summary>
    /// Gifts coins and drops the label of the winning coins.
    /// </summary>
    public void GiftCoins() {
        StartCoroutine(GiftCoinsCoroutine());
    }

    /// <summary>
    /// Drops the plutonium label and bars.
    /// </summary>
    public void DropPlutonium() {
        StartCoroutine(DropPlutoniumCoroutine());

    }

    /// <summary>
    /// Drops the Sticker packs and details on UI.
    /// </summary>
    public void DropStickerPack() {
        EventDispatcher.GainedStickerPacks(new StickerPack[] { stickersPack });
    }

    /// <summary>
    /// Drops the coins through the dropper.
    /// </summary>
    public void DropCoins() {
        dropper.Finish(this.gameObject);
    }


    /// <summary>
    /// Gifts coins (label and coin bars efects).
    /// </summary>
    /// <returns>Coroutine for gifting coins</returns>
    private IEnumerator GiftCoinsCoroutine() {
        // Example: base 100, increment 100 and boss number 2 give 100 + 100 * 3 = 400 coins, or
        // 800 with double coins.
        int coinsAmount = coinsBasePerBoss + coinsIncrementPerBoss
            * (Singleton<LevelInfo>.GetInstance().GetBossNumberByType() + 1);

        if (GamePlayBoosters.IsDoubleCoinsActive()) {
            coinsAmount *= 2;
        }

        //Drop coins label
        var coinsLabel = Pool.Instantiate(coinsLabelPrefab);
        coinsLabel.transform.position = plutoniumLabelOrigin.position;
        coinsLabel.GetComponent<PlutoniumChestDrop>().value = coinsAmount;
        GameCanvas.GetInstance().AddChild(coinsLabel);

        // show coins art, each little delay after the other
        for (int i = 0; i < coinArtPrefabs.Length; i++) {
            var coins = Pool.Instantiate(coinArtPrefabs[i]);
            // The coin art spawns 10 units above the label origin and is not added to the game
            // canvas.
            coins.transform.position = new Vector3(plutoniumLabelOrigin.position.x, plutoniumLabelOrigin.position.y + 10, plutoniumLabelOrigin.position.z);
            // The art appears one prefab per 0.1 s. With 3 prefabs, coins are granted about 1.3 s
            // after this starts.
            yield return new WaitForSecondsRealtime(coinsDelay);
        }
        yield return new WaitForSecondsRealtime(addCoinsDelay);

        //Grant coins to the player
        EventDispatcher.CoinGained(coinsAmount, true);

        yield return null;
    }

    /// <summary>
    /// Drops plutonium (label and plutonium bars efects)
    /// </summary>
    /// <returns>Coroutine for droipping plutonium</returns>
    private IEnumerator DropPlutoniumCoroutine() {
        //Drop plutonium label
        var plutoniumLabel = Pool.Instantiate(plutoniumLabelPrefab);
        plutoniumLabel.transform.position = plutoniumLabelOrigin.position;
        plutoniumLabel.GetComponent<PlutoniumChestDrop>().value = gemAmount;
        GameCanvas.GetInstance().AddChild(plutoniumLabel);

        // show plutonium bars, each little delay after the other
        for (int i = 0; i < plutoniumBarsPrefabs.Length; i++) {
            var plutoniumBars = Pool.Instantiate(plutoniumBarsPrefabs[i]);
            plutoniumBars.transform.position = plutoniumLabelOrigin.position;
            yield return new WaitForSecondsRealtime(plutoniumBarsDelay);
        }
        yield return new WaitForSecondsRealtime(addPlutoniumsDelay);

        //Grant gems to the player
        EventDispatcher.GemGifted(gemAmount, REWARD_LOCATION);

    }

    /// <summary>
    /// Checks if the avatar can take more gems.
    /// </summary>
    /// <returns>True if the bag has not achieved the gem cap yet</returns>
    private bool CheckGemsBag() {
        // A missing gem bag counts as below the cap. A bag holding exactly chestGemCap gems is
        // already full.
        if (gemBag != null && gemBag.GetGemsFromStore() >= chestGemCap) {
            return false;
        }
        return true;
    }
}
