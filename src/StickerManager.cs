/*
 * Keeps the sticker album: which stickers the player holds, which of them are pasted, and how
 * packs of stickers are built and handed out. Gained copies go into the inventory under the
 * sticker ID with a one-character prefix, and pasting moves one copy to the bare ID. Pasting in
 * turn grants XP, may complete a group, and fires events and analytics. Pack requests pick a type,
 * fill a shared template pack of that type and return a clone; opening a pack credits its
 * stickers, coins, gems and XP and counts it in the saved memento. Awake must run before any other
 * call, because it builds the combined sticker list and the templates and loads both save records.
 */
using System.Collections.Generic;
using System.Collections;
using System;
using System.Runtime.Serialization;
using UnityEngine;
using TaldeDex;
using AssetBundles;

/// <summary>
/// Scene singleton reached through GetInstance. Awake destroys any second instance and OnDestroy
/// clears the static reference. The serialized tuning fields below feed the pack templates, the
/// pack-type draw and the shop box descriptions.
/// </summary>
public class StickerManager : Singleton<StickerManager>
{
    
    /// <summary>
    /// Storage key of the main Memento; InitializeMementoFromStorage either loads from it or
    /// registers a new record under it.
    /// </summary>
    public static string SAVE_KEY = "STICKERPACKS";
    /// <summary>
    /// Storage key of MementoBoss, versioned separately through SAVE_VERSION_BOSS.
    /// </summary>
    public static string SAVE_KEY_BOSS = "STICKERPACKS_BOSS";
    /// <summary>
    /// Prefix for copies that were gained but not yet pasted: "*ID" counts unpasted copies and "ID"
    /// counts pasted ones. The code strips it with Substring(1) and Remove(0, 1), so it must stay
    /// exactly one character long.
    /// </summary>
    private const string NOT_PASTED_TAG = "*";
    /// <summary>
    /// Asset bundle that LoadSticker asks for HD sticker textures by file name.
    /// </summary>
    private const string STICKERS_BUNDLE_NAME = "texturesalbum";
    

   
    /// <summary>
    /// Saved progress record, stored under SAVE_KEY with version SAVE_VERSION.
    /// </summary>
    [System.Serializable]
    public class Memento
    {
        /// <summary>
        /// OptionalField lets a save written without this field still deserialize.
        /// </summary>
        [OptionalField]
        public ProtectedInt packsBought = 0;
        /// <summary>
        /// Number of free fixed packs already taken. GetStickerPack passes it as the index into
        /// freeFixedPacks, and GetFixedStickerPack raises it.
        /// </summary>
        public ProtectedInt fixedPacksCount = 0;
        /// <summary>
        /// Opened-pack counters, indexed by (int)packType in GetStickerPackGoodies. Its length of
        /// 12 matches SAVE_VERSION, which the migration uses as the new array length.
        /// </summary>
        public ProtectedInt[] packsOpened = new ProtectedInt[12];

        /// <summary>
        /// Mob names that IsDependenciesMet checks against each sticker's killMobDependenciesID
        /// entries.
        /// </summary>
        [OptionalField]
        public List<string> mobKills;                        //nombres de mobs que han sido matados

        /// <summary>
        /// Gives every packsOpened slot its own object from the start, so the counters can be
        /// incremented directly.
        /// </summary>
        public Memento()
        {
            mobKills = new List<string>();
            for (int i = 0; i < packsOpened.Length; i++)
            {
                packsOpened[i] = new ProtectedInt();
            }
        }

        /// <summary>
        /// This runs before the fields are read from the stream. When the save lacks mobKills, the
        /// field is left as an empty list. When the save has it, the saved list replaces this one.
        /// </summary>
        [OnDeserializing]
        private void InitializeOptionals(StreamingContext sc)
        {
            mobKills = new List<string>();
        }

    }
    /// <summary>
    /// Besides marking the exact-match case, this value also sets the packsOpened length when a
    /// save of version 9 or later is migrated.
    /// </summary>
    private int SAVE_VERSION = 12; //increment when save format changes.
    public Memento memento;
    
    //////////                       ///////////
    //////////   Save memento Boss   ///////////
    //////////                       ///////////

    [System.Serializable]
    public class MementoBoss
    {   
        /// <summary>
        /// Index of the next entry in bossFixedPacks; GetBossFixedStickerPack reads it and
        /// increments it only after a pack is produced.
        /// </summary>
        public ProtectedInt fixedBossPacksCount = 0;
    }
    /// <summary>
    /// A stored boss record with any other version is discarded and replaced by a new one.
    /// </summary>
    private int SAVE_VERSION_BOSS = 1; //increment when save format changes.
    public MementoBoss mementoBoss;


    /// <summary>
    /// Template packs built in Awake; GetStickerPack fills one of them and hands out its clone.
    /// </summary>
    [HideInInspector]
    public Packs packs;
    
    /// <summary>
    /// One reusable template per pack kind. Populate refills it on every request of that kind.
    /// </summary>
    public class Packs
    {
        public StickerPack regularPack;
        public StickerPack specialPack;
        public StickerPack magicPack;
        public StickerPack ultraPack;
        public StickerPack freePack;
        public StickerPack friendPack;
        public StickerPack megatomicPack;
        public StickerPack jumboPack;
        public StickerPack tntPack;
        public StickerPack floydPack;
    }

    /// <summary>
    /// Regular album stickers. Awake joins them with floydsStickerConfig into stickerCollection,
    /// and GetNotOwnedStickersOfTypeList scans only this array.
    /// </summary>
    [SerializeField]
    private Sticker[] stickerConfig;
    StickerInventory inventory;

    /// <summary>
    /// Floyd stickers. Awake grants the element at BASE_FLOYD_INDEX, so this array needs at least
    /// one entry.
    /// </summary>
    [SerializeField]
    private FloydSticker[] floydsStickerConfig;

    /// <summary>
    /// Free packs handed out in order, one per FREE request, at index memento.fixedPacksCount. Null
    /// entries are skipped by the parameter pass in Awake.
    /// </summary>
    [SerializeField]
    private FixedStickerPackSO[] freeFixedPacks = null;

    /// <summary>
    /// Boss chest packs handed out in order by GetBossFixedStickerPack, indexed by
    /// mementoBoss.fixedBossPacksCount.
    /// </summary>
    [SerializeField]
    private FixedStickerPackSO[] bossFixedPacks = null;

    /// <summary>
    /// Each of the four weights is compared directly with a uniform random value in
    /// GetRandomStickerPack; see that method for how they interact.
    /// </summary>
    [HeaderAttribute("General")]
    [GameDesignParam("PACKS", Help = "Probability of the regular pack to appear.")]
    [SerializeField]
    private float regularPackWeight;
    [GameDesignParam("PACKS", Help = "Probability of the special pack to appear.")]
    [SerializeField]
    private float specialPackWeight;
    [GameDesignParam("PACKS", Help = "Probability of the magic pack to appear.")]
    [SerializeField]
    private float magicPackWeight;
    [GameDesignParam("PACKS", Help = "Probability of the ultra pack to appear.")]
    [SerializeField]
    private float ultraPackWeight;

    /// <summary>
    /// These values build packs.freePack. GetStickerPack also reads the coin and plutonium ranges
    /// and the common amount on each FREE request, to fill the fixed free packs.
    /// </summary>
    [HeaderAttribute("Free Pack")]
    [GameDesignParam("PACKS", Help = "Min amount of random coins in a free pack.")]
    [SerializeField]
    private int minCoinsInFreePack;
    [GameDesignParam("PACKS", Help = "Max amount of random coins in a free pack.")]
    [SerializeField]
    private int maxCoinsInFreePack;
    [GameDesignParam("PACKS", Help = "Min amount of random plutonium in a free pack.")]
    [SerializeField]
    private int minPlutoniumInFreePack;
    [GameDesignParam("PACKS", Help = "Max amount of random plutonium in a free pack.")]
    [SerializeField]
    private int maxPlutoniumInFreePack;
    [GameDesignParam("PACKS", Help = "Common stickers in a free pack.")]
    [SerializeField]
    private int commonStickersAmountFreePack;
    [GameDesignParam("PACKS", Help = "Rare stickers in a free pack.")]
    [SerializeField]
    private int rareStickersAmountFreePack;
    [GameDesignParam("PACKS", Help = "Epic stickers in a free pack.")]
    [SerializeField]
    private int epicStickersAmountFreePack;
    [GameDesignParam("PACKS", Help = "Legendary stickers in a free pack.")]
    [SerializeField]
    private int legendaryStickersAmountFreePack;
    [GameDesignParam("PACKS", Help = "Probability to convert the best sticker of this pack in the next (common->rare, rare->epic, epic->legendary).")]
    [SerializeField]
    private float probabilityToBeBetterFreePack;

    /// <summary>
    /// These values build packs.friendPack in Awake.
    /// </summary>
    [HeaderAttribute("Friend Pack")]
    [GameDesignParam("PACKS", Help = "Min amount of random coins in a special pack.")]
    [SerializeField]
    private int minCoinsInFriendPack;
    [GameDesignParam("PACKS", Help = "Max amount of random coins in a special pack.")]
    [SerializeField]
    private int maxCoinsInFriendPack;
    [GameDesignParam("PACKS", Help = "Min amount of random plutonium in a special pack.")]
    [SerializeField]
    private int minPlutoniumInFriendPack;
    [GameDesignParam("PACKS", Help = "Max amount of random plutonium in a special pack.")]
    [SerializeField]
    private int maxPlutoniumInFriendPack;
    [GameDesignParam("PACKS", Help = "Common stickers in a friend pack.")]
    [SerializeField]
    private int commonStickersAmountFriendPack;
    [GameDesignParam("PACKS", Help = "Rare stickers in a friend pack.")]
    [SerializeField]
    private int rareStickersAmountFriendPack;
    [GameDesignParam("PACKS", Help = "Epic stickers in a friend pack.")]
    [SerializeField]
    private int epicStickersAmountFriendPack;
    [GameDesignParam("PACKS", Help = "Legendary stickers in a friend pack.")]
    [SerializeField]
    private int legendaryStickersAmountFriendPack;
    [GameDesignParam("PACKS", Help = "Probability to convert the best sticker of this pack in the next (common->rare, rare->epic, epic->legendary).")]
    [SerializeField]
    private float probabilityToBeBetterFriendPack;

    /// <summary>
    /// The regular, special, magic and ultra sticker amounts also feed GetBoxDescriptionInfo's
    /// totals.
    /// </summary>
    [HeaderAttribute("Regular Pack")]
    [GameDesignParam("PACKS", Help = "Min amount of random coins in a regular pack.")]
    [SerializeField]
    private int minCoinsInRegularPack;
    [GameDesignParam("PACKS", Help = "Max amount of random coins in a regular pack.")]
    [SerializeField]
    private int maxCoinsInRegularPack;
    [GameDesignParam("PACKS", Help = "Min amount of random plutonium in a regular pack.")]
    [SerializeField]
    private int minPlutoniumInRegularPack;
    [GameDesignParam("PACKS", Help = "Max amount of random plutonium in a regular pack.")]
    [SerializeField]
    private int maxPlutoniumInRegularPack;
    [GameDesignParam("PACKS", Help = "Common stickers in a regular pack.")]
    [SerializeField]
    private int commonStickersAmountRegularPack;
    [GameDesignParam("PACKS", Help = "Rare stickers in a regular pack.")]
    [SerializeField]
    private int rareStickersAmountRegularPack;
    [GameDesignParam("PACKS", Help = "Epic stickers in a regular pack.")]
    [SerializeField]
    private int epicStickersAmountRegularPack;
    [GameDesignParam("PACKS", Help = "Legendary stickers in a regular pack.")]
    [SerializeField]
    private int legendaryStickersAmountRegularPack;
    [GameDesignParam("PACKS", Help = "Probability to convert the best sticker of this pack in the next (common->rare, rare->epic, epic->legendary).")]
    [SerializeField]
    private float probabilityToBeBetterRegularPack;

    [HeaderAttribute("Special Pack")]
    [GameDesignParam("PACKS", Help = "Min amount of random coins in a special pack.")]
    [SerializeField]
    private int minCoinsInSpecialPack;
    [GameDesignParam("PACKS", Help = "Max amount of random coins in a special pack.")]
    [SerializeField]
    private int maxCoinsInSpecialPack;
    [GameDesignParam("PACKS", Help = "Min amount of random plutonium in a special pack.")]
    [SerializeField]
    private int minPlutoniumInSpecialPack;
    [GameDesignParam("PACKS", Help = "Max amount of random plutonium in a special pack.")]
    [SerializeField]
    private int maxPlutoniumInSpecialPack;
    [GameDesignParam("PACKS", Help = "Common stickers in a special pack.")]
    [SerializeField]
    private int commonStickersAmountSpecialPack;
    [GameDesignParam("PACKS", Help = "Rare stickers in a special pack.")]
    [SerializeField]
    private int rareStickersAmountSpecialPack;
    [GameDesignParam("PACKS", Help = "Epic stickers in a special pack.")]
    [SerializeField]
    private int epicStickersAmountSpecialPack;
    [GameDesignParam("PACKS", Help = "Legendary stickers in a special pack.")]
    [SerializeField]
    private int legendaryStickersAmountSpecialPack;
    [GameDesignParam("PACKS", Help = "Probability to convert the best sticker of this pack in the next (common->rare, rare->epic, epic->legendary).")]
    [SerializeField]
    private float probabilityToBeBetterSpecialPack;

    [HeaderAttribute("Magic Pack")]
    [GameDesignParam("PACKS", Help = "Min amount of random coins in a magic pack.")]
    [SerializeField]
    private int minCoinsInMagicPack;
    [GameDesignParam("PACKS", Help = "Max amount of random coins in a magic pack.")]
    [SerializeField]
    private int maxCoinsInMagicPack;
    [GameDesignParam("PACKS", Help = "Min amount of random plutonium in a magic pack.")]
    [SerializeField]
    private int minPlutoniumInMagicPack;
    [GameDesignParam("PACKS", Help = "Max amount of random plutonium in a magic pack.")]
    [SerializeField]
    private int maxPlutoniumInMagicPack;
    [GameDesignParam("PACKS", Help = "Common stickers in a magic pack.")]
    [SerializeField]
    private int commonStickersAmountMagicPack;
    [GameDesignParam("PACKS", Help = "Rare stickers in a magic pack.")]
    [SerializeField]
    private int rareStickersAmountMagicPack;
    [GameDesignParam("PACKS", Help = "Epic stickers in a magic pack.")]
    [SerializeField]
    private int epicStickersAmountMagicPack;
    [GameDesignParam("PACKS", Help = "Legendary stickers in a magic pack.")]
    [SerializeField]
    private int legendaryStickersAmountMagicPack;
    [GameDesignParam("PACKS", Help = "Probability to convert the best sticker of this pack in the next (common->rare, rare->epic, epic->legendary).")]
    [SerializeField]
    private float probabilityToBeBetterMagicPack;

    [HeaderAttribute("Ultra Pack")]
    [GameDesignParam("PACKS", Help = "Min amount of random coins in a ultra pack.")]
    [SerializeField]
    private int minCoinsInUltraPack;
    [GameDesignParam("PACKS", Help = "Max amount of random coins in a ultra pack.")]
    [SerializeField]
    private int maxCoinsInUltraPack;
    [GameDesignParam("PACKS", Help = "Min amount of random plutonium in a ultra pack.")]
    [SerializeField]
    private int minPlutoniumInUltraPack;
    [GameDesignParam("PACKS", Help = "Max amount of random plutonium in a ultra pack.")]
    [SerializeField]
    private int maxPlutoniumInUltraPack;
    [GameDesignParam("PACKS", Help = "Common stickers in a ultra pack.")]
    [SerializeField]
    private int commonStickersAmountUltraPack;
    [GameDesignParam("PACKS", Help = "Rare stickers in a ultra pack.")]
    [SerializeField]
    private int rareStickersAmountUltraPack;
    [GameDesignParam("PACKS", Help = "Epic stickers in a ultra pack.")]
    [SerializeField]
    private int epicStickersAmountUltraPack;
    [GameDesignParam("PACKS", Help = "Legendary stickers in a ultra pack.")]
    [SerializeField]
    private int legendaryStickersAmountUltraPack;
    [GameDesignParam("PACKS", Help = "Probability to convert the best sticker of this pack in the next (common->rare, rare->epic, epic->legendary).")]
    [SerializeField]
    private float probabilityToBeBetterUltraPack;

    /// <summary>
    /// Within this class the shop box fields below are read only by GetBoxDescriptionInfo, which
    /// sums the listed pack types into a box description.
    /// </summary>
    [Space]

    [HeaderAttribute("Shop Packs")]

    [HeaderAttribute("TNT Pack")]
    [GameDesignParam("PACKS", Help = "Min amount of coins in a TNT (shop) pack.")]
    public int coinsInTNTPack;
    [GameDesignParam("PACKS", Help = "Type of the first pack in the collectors box (shop).")]
    public StickerPack.PackType TNTPacksPack1;
    [GameDesignParam("PACKS", Help = "Type of the second pack in the collectors box (shop).")]
    public StickerPack.PackType TNTPacksPack2;
    [GameDesignParam("PACKS", Help = "Type of the third pack in the collectors box (shop).")]
    public StickerPack.PackType TNTPacksPack3;

    [HeaderAttribute("Jumbo Pack")]
    [GameDesignParam("PACKS", Help = "Min amount of coins in a jumbo (shop) pack.")]
    public int coinsInJumboPack;
    [GameDesignParam("PACKS", Help = "Type of the first pack in the Jumbo Box (shop).")]
    public StickerPack.PackType JumboPacksPack1;
    [GameDesignParam("PACKS", Help = "Type of the second pack in the Jumbo Box (shop).")]
    public StickerPack.PackType JumboPacksPack2;
    [GameDesignParam("PACKS", Help = "Type of the third pack in the Jumbo Box (shop).")]
    public StickerPack.PackType JumboPacksPack3;
    [GameDesignParam("PACKS", Help = "Type of the fourth pack in the Jumbo Box (shop).")]
    public StickerPack.PackType JumboPacksPack4;
    [GameDesignParam("PACKS", Help = "Type of the fifth pack in the Jumbo Box (shop).")]
    public StickerPack.PackType JumboPacksPack5;
    [GameDesignParam("PACKS", Help = "Type of the sixth pack in the Jumbo Box (shop).")]
    public StickerPack.PackType JumboPacksPack6;
    [GameDesignParam("PACKS", Help = "Type of the seventh pack in the Jumbo Box (shop).")]
    public StickerPack.PackType JumboPacksPack7;

    [HeaderAttribute("PACK OF PACKS")]
    [GameDesignParam("PACKS", Help = "Max amount of coins in collector box (shop).")]
    public int coinsInPackOfPacks;
    [GameDesignParam("PACKS", Help = "Type of the first pack in the collectors box (shop).")]
    public StickerPack.PackType packOfPacksPack1;
    [GameDesignParam("PACKS", Help = "Type of the second pack in the collectors box (shop).")]
    public StickerPack.PackType packOfPacksPack2;
    [GameDesignParam("PACKS", Help = "Type of the third pack in the collectors box (shop).")]
    public StickerPack.PackType packOfPacksPack3;
    [GameDesignParam("PACKS", Help = "Type of the fourth pack in the collectors box (shop).")]
    public StickerPack.PackType packOfPacksPack4;
    [GameDesignParam("PACKS", Help = "Type of the fifth pack in the collectors box (shop).")]
    public StickerPack.PackType packOfPacksPack5;
    [GameDesignParam("PACKS", Help = "Type of the sixth pack in the collectors box (shop).")]
    public StickerPack.PackType packOfPacksPack6;
    [GameDesignParam("PACKS", Help = "Type of the seventh pack in the collectors box (shop).")]
    public StickerPack.PackType packOfPacksPack7;
    [GameDesignParam("PACKS", Help = "Type of the eighth pack in the collectors box (shop).")]
    public StickerPack.PackType packOfPacksPack8;
    [GameDesignParam("PACKS", Help = "Type of the nineth pack in the collectors box (shop).")]
    public StickerPack.PackType packOfPacksPack9;
    [GameDesignParam("PACKS", Help = "Type of the tenth pack in the collectors box (shop).")]
    public StickerPack.PackType packOfPacksPack10;
    [GameDesignParam("PACKS", Help = "Type of the eleventh pack in the collectors box (shop).")]
    public StickerPack.PackType packOfPacksPack11;
    [GameDesignParam("PACKS", Help = "Type of the twelveth pack in the collectors box (shop).")]
    public StickerPack.PackType packOfPacksPack12;
    /// <summary>
    /// stickerRepetitionPercent is compared with GetAlbumProgress, a fraction from 0 to 1, so 0.3
    /// means 30% of the album owned. Below that value, GetStickerPack overrides qtyNewStickers with
    /// int.MaxValue.
    /// </summary>
    [Space]

    [GameDesignParam("PACKS", Help = "In-game sticker repetition start percent")]
    public float stickerRepetitionPercent;

    /// <summary>
    /// stickerConfig followed by floydsStickerConfig, built in Awake. ID lookups, pasting and album
    /// counts all use this combined array.
    /// </summary>
    private Sticker[] stickerCollection;

    /// <summary>
    /// Read by GetStickersOfType; while false, that method returns no stickers at all.
    /// </summary>
    private bool useDependency = true;

    /// <summary>
    /// Index into floydsStickerConfig of the Floyd sticker that Awake makes sure is pasted.
    /// </summary>
    private const int BASE_FLOYD_INDEX = 0;

    private IStore _store;

    /// <summary>
    /// Fetches the store service on first access and reuses the cached reference afterwards.
    /// </summary>
    public IStore store
    {
        get
        {
            if (_store == null)
            {
                _store = TaldeDex.Services.GetInstance().GetStore();
            }
            return _store;
        }
    }

    /// <summary>
    /// Three cases. A save with exactly SAVE_VERSION loads as is. Any other save of version 9 or
    /// above loads and has its packsOpened array resized. A missing save, or one older than 9, is
    /// replaced by a new Memento. The last two cases register the record under the current version.
    /// </summary>
    void InitializeMementoFromStorage()
    {
        IPersistentStorage ps = TaldeDex.Services.GetInstance().GetPersistentStorage();
        if (ps.HasKey(SAVE_KEY) && ps.GetKeyVersion(SAVE_KEY) == SAVE_VERSION)
        {
            memento = ps.Load<Memento>(StickerManager.SAVE_KEY);
        }
        else if (ps.HasKey(SAVE_KEY) && ps.GetKeyVersion(SAVE_KEY) >= 9)
        {
            memento = ps.Load<Memento>(StickerManager.SAVE_KEY);
            // The old counters are set aside and copied back by index into a new array of length
            // SAVE_VERSION. For example, a save with 10 counters keeps slots 0–9 and gets new
            // objects in slots 10 and 11. Counters past the new length are dropped.
            ProtectedInt[] packsOpenedAux = new ProtectedInt[memento.packsOpened.Length];
            memento.packsOpened.CopyTo(packsOpenedAux, 0);
            memento.packsOpened = new ProtectedInt[SAVE_VERSION];
            for (int i = 0; i < memento.packsOpened.Length; i++)
            {
                if (i < packsOpenedAux.Length)
                {
                    memento.packsOpened[i] = packsOpenedAux[i];
                }
                else
                {
                    memento.packsOpened[i] = new ProtectedInt();
                }
            }
            // Registering with SAVE_VERSION makes the next load take the exact-match branch.
            ps.Register(SAVE_KEY, memento, SAVE_VERSION);
        }
        else
        {
            // No usable save: progress starts from a new record.
            memento = new Memento();
            ps.Register(SAVE_KEY, memento, SAVE_VERSION);
        }
    }

    /// <summary>
    /// The boss record has no migration path: only an exact version match keeps the stored count.
    /// </summary>
    void InitializeBossMementoFromStorage()
    {
        IPersistentStorage ps = TaldeDex.Services.GetInstance().GetPersistentStorage();
        if (ps.HasKey(SAVE_KEY_BOSS) && ps.GetKeyVersion(SAVE_KEY_BOSS) == SAVE_VERSION_BOSS)
        {
            mementoBoss = ps.Load<MementoBoss>(StickerManager.SAVE_KEY_BOSS);
        }
        else
        {
            mementoBoss = new MementoBoss();
            ps.Register(SAVE_KEY_BOSS, mementoBoss, SAVE_VERSION_BOSS);
        }
    }

    /// <summary>
    /// Order matters. A duplicate leaves first. Then the combined sticker array is built and tuned,
    /// the templates are built, both save records are loaded, and finally the base Floyd sticker is
    /// guaranteed.
    /// </summary>
    protected override void Awake()
    {

        base.Awake();
        // Another instance is already registered. This one is disabled and destroyed at once, and
        // it returns before touching the templates or the save records.
        if (StickerManager.GetInstance() != this)
        {
            enabled = false;
            UnityEngine.Object.DestroyImmediate(gameObject);
            return;
        }
        //Stickers concatenor.
        stickerCollection = new Sticker[(this.stickerConfig.Length) + this.floydsStickerConfig.Length];
        // Config stickers take the first indices and Floyd stickers follow. For example, 40 config
        // and 6 Floyd stickers give 46 entries, with the Floyds at 40–45.
        for (int i = 0; i < this.stickerConfig.Length; i++)
        {
            this.stickerCollection[i] = this.stickerConfig[i];
        }

        for (int i = this.stickerConfig.Length; i < this.stickerCollection.Length; i++)
        {
            this.stickerCollection[i] = this.floydsStickerConfig[i - this.stickerConfig.Length];
        }

        inventory = new StickerInventory();
        // Applies remotely tuned parameters to every sticker in the combined array.
        for (int i = 0; i < stickerCollection.Length; i++)
        {
            TaldeDex.RemoteGameDesign.ProcessInstanceParams(stickerCollection[i]);
        }

        // Null slots in freeFixedPacks are passed over here; GetFixedStickerPack also tolerates
        // them.
        for (int i = 0; i < freeFixedPacks.Length; i++)
        {
            if (freeFixedPacks[i] != null)
            {
                TaldeDex.RemoteGameDesign.ProcessInstanceParams(freeFixedPacks[i]);
            }
        }

        // Each random template takes the coin and plutonium ranges, the per-rarity counts and the
        // upgrade chance of its kind. The Floyd template takes no settings.
        packs = new Packs();
        packs.regularPack = new RndStickerPack(minCoinsInRegularPack, maxCoinsInRegularPack, minPlutoniumInRegularPack, maxPlutoniumInRegularPack, commonStickersAmountRegularPack, rareStickersAmountRegularPack, epicStickersAmountRegularPack, legendaryStickersAmountRegularPack, probabilityToBeBetterRegularPack);
        packs.specialPack = new RndStickerPack(minCoinsInSpecialPack, maxCoinsInSpecialPack, minPlutoniumInSpecialPack, maxPlutoniumInSpecialPack, commonStickersAmountSpecialPack, rareStickersAmountSpecialPack, epicStickersAmountSpecialPack, legendaryStickersAmountSpecialPack, probabilityToBeBetterSpecialPack);
        packs.magicPack = new RndStickerPack(minCoinsInMagicPack, maxCoinsInMagicPack, minPlutoniumInMagicPack, maxPlutoniumInMagicPack, commonStickersAmountMagicPack, rareStickersAmountMagicPack, epicStickersAmountMagicPack, legendaryStickersAmountMagicPack, probabilityToBeBetterMagicPack);
        packs.ultraPack = new RndStickerPack(minCoinsInUltraPack, maxCoinsInUltraPack, minPlutoniumInUltraPack, maxPlutoniumInUltraPack, commonStickersAmountUltraPack, rareStickersAmountUltraPack, epicStickersAmountUltraPack, legendaryStickersAmountUltraPack, probabilityToBeBetterUltraPack);
        packs.freePack = new RndStickerPack(minCoinsInFreePack, maxCoinsInFreePack, minPlutoniumInFreePack, maxPlutoniumInFreePack, commonStickersAmountFreePack, rareStickersAmountFreePack, epicStickersAmountFreePack, legendaryStickersAmountFreePack, probabilityToBeBetterFreePack);
        packs.friendPack = new RndStickerPack(minCoinsInFriendPack, maxCoinsInFriendPack, minPlutoniumInFriendPack, maxPlutoniumInFriendPack, commonStickersAmountFriendPack, rareStickersAmountFriendPack, epicStickersAmountFriendPack, legendaryStickersAmountFriendPack, probabilityToBeBetterFriendPack);
        packs.floydPack = new FloydStickerPack();

        InitializeMementoFromStorage();
        InitializeBossMementoFromStorage();

        // Makes sure the base Floyd is pasted. The copy is added under the bare ID, not the "*"
        // form, so it counts as pasted without a ProcessSticker call.
        if (inventory.CountInventory(floydsStickerConfig[BASE_FLOYD_INDEX].GetID()) == 0)
        {
            inventory.AddInventory(floydsStickerConfig[BASE_FLOYD_INDEX].GetID(), 1);
        }

    }

    void Start()
    {
    }

    /// <summary>
    /// Clears the static reference only when this object is the registered instance, so a duplicate
    /// destroyed in Awake leaves the live instance in place.
    /// </summary>
    protected override void OnDestroy()
    {
        base.OnDestroy();
        if (StickerManager.GetInstance() == this)
        {
            StickerManager.instance = null;
        }
    }

    /// <summary>
    /// Draws a uniform value in [0, 1] and runs four independent checks, so the chosen type is the
    /// last one in the order regular, special, magic, ultra whose weight is at least the value. A
    /// value above every weight keeps REGULAR. The origin string is passed through to
    /// GetStickerPack.
    /// </summary>
    public StickerPack GetRandomStickerPack(string origin)
    {
        float value = UnityEngine.Random.value;
        StickerPack.PackType pt = StickerPack.PackType.REGULAR;
        // The warning only checks the first three weights; the draw goes ahead whatever the sum.
        if (regularPackWeight + specialPackWeight + magicPackWeight < 0.9999f)
        {
            Log.w("Wrong settings for packs probability. They should sum 1.");
        }

        // Example with weights 0.6, 0.3, 0.08 and 0.02: a value of 0.05 passes the regular,
        // special and magic checks but fails ultra, giving MAGIC. A value of 0.5 passes only the
        // regular check, giving REGULAR.
        if (value <= regularPackWeight)
        {
            pt = StickerPack.PackType.REGULAR;
        }
        if (value <= specialPackWeight)
        {
            pt = StickerPack.PackType.SPECIAL;
        }
        if (value <= magicPackWeight)
        {
            pt = StickerPack.PackType.MAGIC;
        }
        if (value <= ultraPackWeight)
        {
            pt = StickerPack.PackType.ULTRA;
        }

        return GetStickerPack(pt, origin);
    }

    /// <summary>
    /// Same draw as GetRandomStickerPack, but with caller-supplied weights. The weights are
    /// rescaled when their sum is not close to 1.
    /// </summary>
    public StickerPack GetRandomStickerPackWithChances(float regularWeight, float specialWeight, float magicWeight, float ultraWeight, string origin)
    {                                  
        float value = UnityEngine.Random.value;
        StickerPack.PackType pt = StickerPack.PackType.REGULAR;
        float total = regularWeight + specialWeight + magicWeight + ultraWeight;
        // Sums within 0.99–1.01 are used as given. Otherwise each weight is divided by the total.
        // For example, 2, 1, 0.5 and 0.5 (total 4) become 0.5, 0.25, 0.125 and 0.125 before the
        // checks.
        if (total < 0.99f || total > 1.01f)
        {
            regularWeight /= total;
            specialWeight /= total;
            magicWeight /= total;
            ultraWeight /= total;
        }

        if (value <= regularWeight)
        {
            pt = StickerPack.PackType.REGULAR;
        }
        if (value <= specialWeight)
        {
            pt = StickerPack.PackType.SPECIAL;
        }
        if (value <= magicWeight)
        {
            pt = StickerPack.PackType.MAGIC;
        }
        if (value <= ultraWeight)
        {
            pt = StickerPack.PackType.ULTRA;
        }

        return GetStickerPack(pt, origin);
    }

    /// <summary>
    /// Fills the free fixed pack at the given index with the requested sticker count, gems, coins
    /// and new-sticker quantity. It returns null when the index is out of range or the slot is
    /// empty. GetStickerPack's FREE branch calls it with the saved counter as the index.
    /// </summary>
    public StickerPack GetFixedStickerPack(int index, int stickerAmount, int gems, int coins, string origin, int qtyNewStickers = 0)
    {
        if ((index >= this.freeFixedPacks.Length) || (index < 0))
        {
            return null;
        }

        // The counter advances as soon as the index is in range, so a null slot also moves the
        // next request on to the following index.
        this.memento.fixedPacksCount++;
        if (this.freeFixedPacks[index] == null)
        {
            return null;
        }

        StickerPack pack = freeFixedPacks[index].Populate(stickerAmount, origin, gems, coins, qtyNewStickers);
        return pack;
    }

    /// <summary>
    /// Returns the next boss chest pack in bossFixedPacks order, or null when the counter is past
    /// the end, negative, or on a null slot. In the null case the counter stays put, so later calls
    /// stop at the same slot.
    /// </summary>
    public StickerPack GetBossFixedStickerPack()
    {
        if ((this.mementoBoss.fixedBossPacksCount >= this.bossFixedPacks.Length) || (this.mementoBoss.fixedBossPacksCount < 0) 
                                        || (this.bossFixedPacks[this.mementoBoss.fixedBossPacksCount] == null))
        {
            return null;
        }
        // The pack is filled with all of its configured stickers, origin "chest", and no gems or
        // coins.
        StickerPack pack = bossFixedPacks[this.mementoBoss.fixedBossPacksCount].Populate(bossFixedPacks[this.mementoBoss.fixedBossPacksCount].stickers.Length, "chest", 0, 0);        
        // The counter advances only after a pack was produced; the caller gets a clone.
        this.mementoBoss.fixedBossPacksCount++;
        return pack.Clone();
    }

       
    /// <summary>
    /// Builds a pack of the requested type by filling the shared template and returning its Clone,
    /// not the template itself, which the next request of the same type fills again. FREE first
    /// tries the next fixed free pack and falls back to the random free template when that yields
    /// null.
    /// </summary>
    public StickerPack GetStickerPack(StickerPack.PackType type, string origin, int qtyNewStickers = 0)
    {
        // Early in the album, the new-sticker quantity passed to Populate is forced to
        // int.MaxValue for every branch below. For example, with the threshold at 0.3, owning 29
        // of 100 stickers (0.29) triggers it.
        if (GetAlbumProgress() < stickerRepetitionPercent)
        {
            qtyNewStickers = int.MaxValue;
        }

        // The Floyd template's Populate takes only the origin, so qtyNewStickers does not reach
        // it.
        if (type == StickerPack.PackType.FLOYD)
        {
            packs.floydPack.Populate(origin);
            packs.floydPack.packType = StickerPack.PackType.FLOYD;
            FloydStickerPack retStickerPack = (FloydStickerPack)packs.floydPack.Clone();          
            return retStickerPack;
        }
        else if (type == StickerPack.PackType.FREE)
        {
            // Plutonium and coins are drawn with the integer Random.Range, whose upper bound is
            // exclusive: min 5 and max 10 give 5 to 9. When this returns null, control falls
            // through to the second chain, where the FREE branch uses the random free template.
            StickerPack fixedPack = GetFixedStickerPack((int)this.memento.fixedPacksCount, commonStickersAmountFreePack,
                            UnityEngine.Random.Range(minPlutoniumInFreePack, maxPlutoniumInFreePack),
                            UnityEngine.Random.Range(minCoinsInFreePack, maxCoinsInFreePack), origin, qtyNewStickers);
            if (fixedPack != null)
            {
                fixedPack.packType = StickerPack.PackType.FREE;
                return fixedPack;
            }
        }

        // Second dispatch chain. FREE arrives here only when no fixed free pack was available.
        if (type == StickerPack.PackType.FRIEND)
        {
            packs.friendPack.Populate(origin, qtyNewStickers);
            packs.friendPack.packType = StickerPack.PackType.FRIEND;
            RndStickerPack retStickerPack = (RndStickerPack)packs.friendPack.Clone();
            return retStickerPack;
        }
        else if (type == StickerPack.PackType.REGULAR)
        {
            packs.regularPack.Populate(origin, qtyNewStickers);
            packs.regularPack.packType = StickerPack.PackType.REGULAR;
            RndStickerPack retStickerPack = (RndStickerPack)packs.regularPack.Clone();
            return retStickerPack;
        }
        else if (type == StickerPack.PackType.SPECIAL)
        {
            packs.specialPack.Populate(origin, qtyNewStickers);
            packs.specialPack.packType = StickerPack.PackType.SPECIAL;
            RndStickerPack retStickerPack = (RndStickerPack)packs.specialPack.Clone();
            return retStickerPack;
        }
        else if (type == StickerPack.PackType.MAGIC)
        {
            packs.magicPack.Populate(origin, qtyNewStickers);
            packs.magicPack.packType = StickerPack.PackType.MAGIC;
            RndStickerPack retStickerPack = (RndStickerPack)packs.magicPack.Clone();
            return retStickerPack;
        }
        else if (type == StickerPack.PackType.ULTRA)
        {
            packs.ultraPack.Populate(origin, qtyNewStickers);
            packs.ultraPack.packType = StickerPack.PackType.ULTRA;
            RndStickerPack retStickerPack = (RndStickerPack)packs.ultraPack.Clone();
            return retStickerPack;
        }
        else if (type == StickerPack.PackType.MEGATOMIC)
        {
            packs.megatomicPack.Populate(origin, qtyNewStickers);
            packs.megatomicPack.packType = StickerPack.PackType.MEGATOMIC;
            RndStickerPack retStickerPack = (RndStickerPack)packs.megatomicPack.Clone();
            return retStickerPack;
        }
        else if (type == StickerPack.PackType.JUMBO)
        {
            packs.jumboPack.Populate(origin, qtyNewStickers);
            packs.jumboPack.packType = StickerPack.PackType.JUMBO;
            RndStickerPack retStickerPack = (RndStickerPack)packs.jumboPack.Clone();
            return retStickerPack;
        }
        else if (type == StickerPack.PackType.TNT)
        {
            packs.tntPack.Populate(origin, qtyNewStickers);
            packs.tntPack.packType = StickerPack.PackType.TNT;
            RndStickerPack retStickerPack = (RndStickerPack)packs.tntPack.Clone();
            return retStickerPack;
        }
        else if (type == StickerPack.PackType.FREE)
        {
            // Random free template, used once the fixed free packs are used up or the current slot
            // is empty.
            packs.freePack.Populate(origin, qtyNewStickers);
            packs.freePack.packType = StickerPack.PackType.FREE;
            RndStickerPack retStickerPack = (RndStickerPack)packs.freePack.Clone();
            return retStickerPack;
        }
        else
        {
            // Any other type, PACK_OF_PACKS included, gets a regular pack tagged REGULAR.
            packs.regularPack.Populate(origin, qtyNewStickers);
            packs.regularPack.packType = StickerPack.PackType.REGULAR;
            RndStickerPack retStickerPack = (RndStickerPack)packs.regularPack.Clone();
            return retStickerPack;
        }
    }

    /// <summary>
    /// The "FLOYD_STICKER" ID always counts as owned. Otherwise a sticker is owned when any copy
    /// exists, pasted or not.
    /// </summary>
    public bool IsOwned(Sticker sticker)
    {
        if (sticker.GetID().Equals("FLOYD_STICKER"))
        {
            return true;
        }
        int stickerCount = this.inventory.CountInventory(sticker.GetID());
        stickerCount += this.inventory.CountInventory(NOT_PASTED_TAG + sticker.GetID());
        return (stickerCount > 0);
    }

    /// <summary>
    /// Counts pasted copies, plus unpasted ones unless pastedOnly is true. For example, 2 pasted
    /// and 1 unpasted gives 3, or 2 with pastedOnly.
    /// </summary>
    public int GetQuantity(Sticker sticker, bool pastedOnly = false)
    {
        int stickerCount = this.inventory.CountInventory(sticker.GetID());
        if (!pastedOnly)
        {
            stickerCount += this.inventory.CountInventory(NOT_PASTED_TAG + sticker.GetID());
        }
        return stickerCount;
    }

    /// <summary>
    /// New copies always land in the unpasted "*" entry and wait there for ProcessSticker.
    /// StickerGained fires once per copy, so a count of 3 raises it three times.
    /// </summary>
    public void GainStickers(Sticker sticker, int count)
    {
        this.inventory.AddInventory(NOT_PASTED_TAG + sticker.GetID(), count);

        for (int i = 0; i < count; i++)
        {
            EventDispatcher.StickerGained(sticker);
        }
    }

    /// <summary>
    /// A null sticker counts as not pasted; otherwise the ID overload decides.
    /// </summary>
    public bool IsPasted(Sticker sticker)
    {
        if (sticker == null)
        {
            return false;
        }

        return this.IsPasted(sticker.GetID());
    }

    /// <summary>
    /// Only copies under the bare ID count; unpasted "*" copies do not. A null ID gives false, and
    /// "FLOYD_STICKER" always gives true.
    /// </summary>
    public bool IsPasted(string stickerId)
    {
        if (stickerId == null)
        {
            return false;
        }
        if (stickerId.Equals("FLOYD_STICKER"))
        {
            return true;
        }
        int stickerCount = this.inventory.CountInventory(stickerId);
        return (stickerCount > 0);
    }

    /// <summary>
    /// Picks uniformly among the Floyd stickers the player does not own yet. Once all are owned, it
    /// picks among all of them.
    /// </summary>
    public Sticker GetRandomFloydSticker()
    {
        Sticker retVal = null;
        List<Sticker> notTakenFloyds = new List<Sticker>();

        for (int i = 0; i < floydsStickerConfig.Length; i++)
        {
            if (!IsOwned(floydsStickerConfig[i]))
            {
                notTakenFloyds.Add(floydsStickerConfig[i]);
            }
        }

        if (notTakenFloyds.Count > 0)
        {
            retVal = notTakenFloyds[UnityEngine.Random.Range(0, notTakenFloyds.Count)];
        }
        else
        {
            retVal = floydsStickerConfig[UnityEngine.Random.Range(0, floydsStickerConfig.Length)];
        }

        return retVal;
    }

    /// <summary>
    /// Draws with replacement from the stickers of the type whose dependencies are met, so the
    /// result can contain the same sticker more than once. Zero or negative amounts return an empty
    /// array.
    /// </summary>
    public Sticker[] GetRandomStickers(int amount, Sticker.Type type)
    {
        if (amount <= 0)
        {
            return new Sticker[0];
        }

        // Taken from stickerCollection, so Floyd stickers of this type are part of the pool too.
        Sticker[] byRarity = GetStickersOfType(type);

        Sticker[] retVal = new Sticker[amount];
        for (int i = 0; i < retVal.Length; i++)
        {
            int rand = UnityEngine.Random.Range(0, byRarity.Length);
            retVal[i] = byRarity[rand];
        }
        return retVal;
    }

    /// <summary>
    /// Like GetRandomStickers, but the pool holds only unowned config stickers that meet their
    /// dependencies. Draws are still with replacement, so an amount larger than the pool repeats
    /// stickers.
    /// </summary>
    public Sticker[] GetNewRandomStickers(int amount, Sticker.Type type)
    {
        if (amount <= 0)
        {
            return new Sticker[0];
        }

        Sticker[] byRarity = GetNotOwnedStickersOfTypeList(type).ToArray();

        Sticker[] retVal = new Sticker[amount];
        for (int i = 0; i < retVal.Length; i++)
        {
            int rand = UnityEngine.Random.Range(0, byRarity.Length);
            retVal[i] = byRarity[rand];
        }
        return retVal;
    }

    /// <summary>
    /// Uniform pick among the stickers of the type whose dependencies are met.
    /// </summary>
    public Sticker GetRandomSticker(Sticker.Type type)
    {
        Sticker[] byRarity = GetStickersOfType(type);

        return byRarity[(UnityEngine.Random.Range(0, byRarity.Length))];
    }

    /// <summary>
    /// Uniform pick among unowned stickers of the type whose dependencies are met; null when none
    /// is left.
    /// </summary>
    public Sticker GetRandomNewSticker(Sticker.Type type)
    {
        List<Sticker> byRarity = GetNotOwnedStickersOfTypeList(type);
        if (byRarity.Count > 0)
        {
            return byRarity[UnityEngine.Random.Range(0, byRarity.Count)];
        }
        else
        {
            return null;
        }
    }

    /// <summary>
    /// Tries rarities strictly in order common, rare, epic, legendary. A rare sticker comes back
    /// only once every eligible common is owned. Null when all four pools are empty.
    /// </summary>
    public Sticker GetRandomNewSticker()
    {
        List<Sticker> stickersCommon = GetNotOwnedStickersOfTypeList(Sticker.Type.COMMON);
        List<Sticker> stickersRare = GetNotOwnedStickersOfTypeList(Sticker.Type.RARE);
        List<Sticker> stickersEpic = GetNotOwnedStickersOfTypeList(Sticker.Type.EPIC);
        List<Sticker> stickersLegendary = GetNotOwnedStickersOfTypeList(Sticker.Type.LEGENDARY);

        if (stickersCommon.Count > 0)
        {
            return stickersCommon[UnityEngine.Random.Range(0, stickersCommon.Count)];
        }

        if (stickersRare.Count > 0)
        {
            return stickersRare[UnityEngine.Random.Range(0, stickersRare.Count)];
        }

        if (stickersEpic.Count > 0)
        {
            return stickersEpic[UnityEngine.Random.Range(0, stickersEpic.Count)];
        }

        if (stickersLegendary.Count > 0)
        {
            return stickersLegendary[UnityEngine.Random.Range(0, stickersLegendary.Count)];
        }
        return null;
    }

    /// <summary>
    /// Same pool as GetRandomNewSticker(type), minus the stickers whose IDs appear in currentGroup,
    /// so one pack can avoid repeating a new sticker. Every element of currentGroup must be
    /// non-null.
    /// </summary>
    public Sticker GetRandomNewStickerNotContainedInArray(Sticker.Type type, Sticker[] currentGroup)
    {
        List<Sticker> stickers = GetNotOwnedStickersOfTypeList(type);
        List<string> stickerIDs = new List<string>();
        foreach (Sticker s in stickers)
        {
            stickerIDs.Add(s.GetID());
        }
        int n = 0;
        for (int i = 0; i < currentGroup.Length; i++)
        {
            // IndexOf finds the matching position, and removing that index from both lists keeps
            // the ID list aligned with the sticker list.
            if (stickerIDs.Contains(currentGroup[i].GetID()))
            {
                n = stickerIDs.IndexOf(currentGroup[i].GetID());
                stickerIDs.RemoveAt(n);
                stickers.RemoveAt(n);
            }
        }
        if (stickers.Count > 0)
        {
            return stickers[UnityEngine.Random.Range(0, stickers.Count)];
        }

        return null;
    }

    /// <summary>
    /// True only when every mob in killMobDependenciesID is in the saved kill list and every
    /// sticker in dependencies is pasted; unpasted copies do not count. Empty dependency arrays
    /// give true.
    /// </summary>
    public bool IsDependenciesMet(Sticker sticker)
    {
        for (int i = 0; i < sticker.killMobDependenciesID.Length; i++)
        {
            if (!Singleton<StickerManager>.GetInstance().memento.mobKills.Contains(sticker.killMobDependenciesID[i]))
            {
                return false;
            }
        }

        for (int i = 0; i < sticker.dependencies.Length; i++)
        {
            if (!IsPasted(sticker.dependencies[i]))
            {
                return false;
            }
        }
        return true;
    }

    /// <summary>
    /// Scans the combined array, Floyd stickers included, and keeps stickers of the type whose
    /// dependencies are met, gated by the useDependency field.
    /// </summary>
    Sticker[] GetStickersOfType(Sticker.Type type)
    {
        List<Sticker> retVal = new List<Sticker>();
        for (int i = 0; i < stickerCollection.Length; i++)
        {
            if (stickerCollection[i].GetStickerType() == type && useDependency && this.IsDependenciesMet(stickerCollection[i]))
            {
                retVal.Add(stickerCollection[i]);
            }
        }
        return retVal.ToArray();
    }

    /// <summary>
    /// Scans only stickerConfig. The parameter hides the field of the same name; passing false
    /// skips the dependency check, while ownership is always checked.
    /// </summary>
    public List<Sticker> GetNotOwnedStickersOfTypeList(Sticker.Type type, bool useDependency = true)
    {
        List<Sticker> retVal = new List<Sticker>();
        for (int i = 0; i < stickerConfig.Length; i++)
        {
            if (stickerConfig[i].GetStickerType() == type
                && (!useDependency || this.IsDependenciesMet(stickerConfig[i]))
                && !IsOwned(stickerConfig[i]))
            {
                retVal.Add(stickerConfig[i]);
            }
        }
        return retVal;
    }

    /// <summary>
    /// Linear search by exact ID match; the first match wins and null means no match.
    /// </summary>
    public Sticker GetStickerFromId(string stickerId)
    {
        for (int i = 0; i < this.stickerCollection.Length; i++)
        {
            if (this.stickerCollection[i].GetID() == stickerId)
            {
                return this.stickerCollection[i];
            }
        }
        return null;
    }

    /// <summary>
    /// Returns the sticker for the first "*" entry in the inventory's item order, with the prefix
    /// removed. It gives null when nothing is waiting or when that ID has no sticker.
    /// </summary>
    public Sticker GetNextStickerToProcess()
    {
        string idNotPasted = null;
        string[] items = this.inventory.GetAllItemsInInventory();
        for (int i = 0; i < items.Length; i++)
        {
            if (items[i].StartsWith(StickerManager.NOT_PASTED_TAG))
            {
                idNotPasted = items[i];
                break;
            }
        }

        if (idNotPasted != null)
        {
            return this.GetStickerFromId(idNotPasted.Substring(1));
        }
        return null;
    }

    /// <summary>
    /// Lists one entry per unpasted copy. For example, "*A" holding 3 adds sticker A three times.
    /// IDs that match no sticker are skipped.
    /// </summary>
    public Sticker[] GetAllStickersToProcess()
    {
        List<Sticker> retVal = new List<Sticker>();
        string[] items = this.inventory.GetAllItemsInInventory();
        for (int i = 0; i < items.Length; i++)
        {
            if (items[i].StartsWith(StickerManager.NOT_PASTED_TAG))
            {
                Sticker s = this.GetStickerFromId(items[i].Substring(1));
                if (s != null)
                {
                    for (int j = 0; j < this.inventory.GetAmountOf(items[i]); j++)
                    {
                        retVal.Add(s);
                    }
                }
            }
        }

        return retVal.ToArray();
    }

    public void ProcessSticker(Sticker sticker)
    {
        bool useless;
        ProcessSticker(sticker, out useless);
    }

    /// <summary>
    /// Pastes one waiting copy of the sticker. groupCompleted is true only when this paste finished
    /// its group. If no "*" entry matches, nothing is pasted, but the metrics are still refreshed.
    /// </summary>
    public void ProcessSticker(Sticker sticker, out bool groupCompleted)
    {
        groupCompleted = false;
        string idNotPasted = null;
        string[] items = this.inventory.GetAllItemsInInventory();
        for (int i = 0; i < items.Length; i++)
        {
            if (items[i].StartsWith(StickerManager.NOT_PASTED_TAG) && sticker.GetID() == items[i].Substring(1))
            {
                idNotPasted = items[i];
                break;
            }
        }

        if (idNotPasted != null)
        {
            string idPasted = idNotPasted.Remove(0, 1);

            // Measured before the move, so it is true only when no pasted copy existed yet.
            bool firstTimePasted = (this.inventory.CountInventory(idPasted) == 0);

            // Check if sticker belongs to a group and if group is complete
            bool groupWasCompleted = false;
            // groupWasCompleted ends up true when the sticker's group was still incomplete before
            // this paste. Together with IsCompleted after the move, this detects the paste that
            // finishes the group.
            for (int i = 0; i < this.stickerCollection.Length; i++)
            {
                if (this.stickerCollection[i].GetID() == idPasted)
                {
                    if (this.stickerCollection[i].group != null)
                    {
                        groupWasCompleted = !this.stickerCollection[i].group.IsCompleted();
                    }
                    break;
                }
            }

            // Process in inventory
            this.inventory.AddInventory(idPasted, 1);
            // One copy moves from the "*" entry to the bare ID; the XP checks below depend on this
            // new count.
            this.inventory.RemoveFromInventory(idNotPasted, 1);

            for (int i = 0; i < this.stickerCollection.Length; i++)
            {
                if (this.stickerCollection[i].GetID() == idPasted)
                {
                    // If new Sticker, we gain xp
                    if (this.inventory.CountInventory(idPasted) > 0 && firstTimePasted)
                    {
                        Singleton<XPManager>.GetInstance().GainXp(this.stickerCollection[i].GetGainXP());
                    }

                    // If group was completed, we gain xp
                    if (this.stickerCollection[i].group != null
                        && this.stickerCollection[i].group.IsCompleted()
                        && groupWasCompleted)
                    {
                        // Group rewards are given once, on the paste that takes the group from
                        // incomplete to complete: group XP, a discovery entry and an analytics
                        // event.
                        Singleton<XPManager>.GetInstance().GainXp(this.stickerCollection[i].group.GetGainXP());
                        groupCompleted = true;
                        Discoveries.Instance.AddNewDiscovery(stickerCollection[i].group);

                        // The event label has the form "CompletedGroup:<group id>".
                        string customDim = string.Format("CompletedGroup:{0}", this.stickerCollection[i].group.GetID().ToString());
                        Services.GetInstance().GetAnalytics().SendEvent("Album",
                            "StickerGroup", customDim, 0);
                    }

                    EventDispatcher.StickerPasted(this.stickerCollection[i], firstTimePasted);

                    // The event is named per rarity, for example "StickerPaste:RARE", with
                    // "Sticker:<id>" as the dimension.
                    string eventName = string.Format("StickerPaste:{0}", this.stickerCollection[i].GetStickerType().ToString());
                    string customDimension = string.Format("Sticker:{0}", this.stickerCollection[i].GetID().ToString());
                    Services.GetInstance().GetAnalytics().SendEvent("Album",
                                        eventName, customDimension, 1);

                    // Unlock of new floyds
                    if (sticker is FloydSticker)
                    {
                        // The check uses the sticker passed in; a Floyd sticker unlocks its store
                        // timer.
                        this.UnlockNewFloyd(sticker as FloydSticker);
                    }
                }
            }
        }
        // Runs even when no copy was pasted; it refreshes both the pasted and the repeated counts.
        UpdateAnalytics(true);
    }

    /// <summary>
    /// True when every Floyd sticker is owned, pasted or not, and also true for an empty Floyd
    /// array.
    /// </summary>
    public bool AllFloydsOwned()
    {
        bool retVal = true;
        for (int i = 0; i < floydsStickerConfig.Length; i++)
        {
            retVal = retVal && Singleton<StickerManager>.GetInstance().IsOwned(this.floydsStickerConfig[i]);
        }
        return retVal;
    }

    /// <summary>
    /// Number of Floyd stickers with no copy at all, pasted or unpasted.
    /// </summary>
    public int LockedFloydCount()
    {
        int count = 0;
        for (int i = 0; i < floydsStickerConfig.Length; i++)
        {
            if (!Singleton<StickerManager>.GetInstance().IsOwned(this.floydsStickerConfig[i]))
            {
                count++;
            }
        }
        return count;
    }

    /// <summary>
    /// Pushes the pasted-sticker count, only when asked to, and the repeated count to the game
    /// metrics service.
    /// </summary>
    private void UpdateAnalytics(bool refreshPasted)
    {
        if (refreshPasted)
        {
            Services.GetInstance().GetGameMetrics().SetPastedStickers(this.GetPastedStickersCount());
        }
        Services.GetInstance().GetGameMetrics().SetRepeatedStickers(this.CountRepeated());
    }

    /// <summary>
    /// Unlocks the store timer bound to this Floyd sticker, then asks the store to re-evaluate its
    /// timer locks.
    /// </summary>
    private void UnlockNewFloyd(FloydSticker floydSticker)
    {       
        IStore store = Services.GetInstance().GetStore();
        store.UnlockTimer(floydSticker.GetTimerId(), true);
        store.CheckTimerLocks();
    }

    /// <summary>
    /// Returns the serialized array itself, not a copy.
    /// </summary>
    public FloydSticker[] GetAllFloydStickers()
    {
        return this.floydsStickerConfig;
    }

    /// <summary>
    /// Returns the combined array itself, not a copy.
    /// </summary>
    public Sticker[] GetStickerCollection()
    {
        return this.stickerCollection;
    }

    /// <summary>
    /// Credits an opened pack. Every sticker in each non-null rarity array and the Floyd array
    /// becomes one unpasted copy. Positive coins and gems raise their events. XP is granted unless
    /// givesXp is false.
    /// </summary>
    public void GetStickerPackGoodies(StickerPack stickersPack, bool givesXp = true)
    {
        if (stickersPack.commonStickers != null)
        {
            for (int i = 0; i < stickersPack.commonStickers.Length; i++)
            {
                this.GainStickers(stickersPack.commonStickers[i], 1);
            }
        }
        if (stickersPack.rareStickers != null)
        {
            for (int i = 0; i < stickersPack.rareStickers.Length; i++)
            {
                this.GainStickers(stickersPack.rareStickers[i], 1);
            }
        }
        if (stickersPack.epicStickers != null)
        {
            for (int i = 0; i < stickersPack.epicStickers.Length; i++)
            {
                this.GainStickers(stickersPack.epicStickers[i], 1);
            }
        }
        if (stickersPack.legendaryStickers != null)
        {
            for (int i = 0; i < stickersPack.legendaryStickers.Length; i++)
            {
                this.GainStickers(stickersPack.legendaryStickers[i], 1);
            }
        }
        if (stickersPack.floydStickers != null)
        {
            for (int i = 0; i < stickersPack.floydStickers.Length; i++)
            {
                this.GainStickers(stickersPack.floydStickers[i], 1);
            }
        }

        if (stickersPack.GetCoins() > 0)
        {
            EventDispatcher.CoinGained(stickersPack.GetCoins());
        }

        if (stickersPack.GetGems() > 0)
        {
            EventDispatcher.GemGifted(stickersPack.GetGems(), "Sticker pack");
        }

        if (givesXp)
        {
            Singleton<XPManager>.GetInstance().GainXp(stickersPack.GetXP());
        }

        // The pack type's numeric value is the counter index, so it has to be below the
        // packsOpened length.
        this.memento.packsOpened[(int)stickersPack.packType]++;
    }

    /// <summary>
    /// Counts extra pasted copies beyond the first. For example, 3 pasted copies of one sticker add
    /// 2 and a single copy adds 0. Unpasted "*" copies are ignored.
    /// </summary>
    public int CountRepeated()
    {
        int ret = 0;
        for (int i = 0; i < this.stickerCollection.Length; i++)
        {
            int amount = this.inventory.CountInventory(this.stickerCollection[i].GetID());
            if (amount > 1)
            {
                ret += amount - 1;
            }
        }
        return ret;
    }

    /// <summary>
    /// Same count as CountRepeated, restricted to one rarity.
    /// </summary>
    public int CountRepeatedFromType(Sticker.Type type)
    {
        int ret = 0;
        for (int i = 0; i < this.stickerCollection.Length; i++)
        {
            int amount = this.inventory.CountInventory(this.stickerCollection[i].GetID());
            if (this.stickerCollection[i].GetStickerType() == type && amount > 1)
            {
                ret += amount - 1;
            }
        }
        return ret;
    }

    /// <summary>
    /// Fraction of the combined array owned, pasted or not. For example, 23 owned of 46 gives 0.5.
    /// </summary>
    public float GetAlbumProgress()
    {
        int inventory = 0;
        for (int i = 0; i < this.stickerCollection.Length; i++)
        {
            if (this.IsOwned(this.stickerCollection[i]))
            {
                inventory++;
            }
        }
        float result = (float)inventory / (float)this.stickerCollection.Length;
        return result;
    }

    /// <summary>
    /// Total pasted copies of one rarity, repeats included. For example, stickers with 2, 1 and 0
    /// copies give 3.
    /// </summary>
    public int CountFromType(Sticker.Type type)
    {
        int ret = 0;
        for (int i = 0; i < stickerCollection.Length; i++)
        {
            int amount = this.inventory.CountInventory(this.stickerCollection[i].GetID());
            if (this.stickerCollection[i].GetStickerType() == type)
            {
                ret += amount;
            }
        }
        return ret;
    }

    /// <summary>
    /// Removes pasted repeats of one rarity, going sticker by sticker, and always leaves at least
    /// one copy. The entry is cleared and the remainder added back. It returns the number removed,
    /// stopping as soon as the request is reached. Example: 4 copies with 2 requested keeps 2 and
    /// returns 2. Example: 3 copies with 5 requested keeps 1, removes 2, and the next sticker gets
    /// a request of 3.
    /// </summary>
    public int RemoveRepeated(Sticker.Type type, int amountToRemove)
    {
        int ret = 0;
        int requestedAmount = amountToRemove;
        for (int i = 0; i < this.stickerCollection.Length; i++)
        {
            int amount = this.inventory.CountInventory(this.stickerCollection[i].GetID());
            if (this.stickerCollection[i].GetStickerType() == type && amount > 1)
            {
                this.inventory.RemoveItemFromInventory(this.stickerCollection[i].GetID());
                if (amount > amountToRemove)
                {
                    this.inventory.AddInventory(this.stickerCollection[i].GetID(), amount - amountToRemove);
                }
                else
                {
                    this.inventory.AddInventory(this.stickerCollection[i].GetID(), 1);
                }
                // The difference between the count before and after is what this sticker gave up;
                // it is added to the total and taken off the remaining request.
                ret += amount - this.inventory.CountInventory(this.stickerCollection[i].GetID());
                amountToRemove -= amount - this.inventory.CountInventory(this.stickerCollection[i].GetID());
                if (ret >= requestedAmount)
                {
                    return ret;
                }
            }
        }
        UpdateAnalytics(false);
        return ret;
    }

    /// <summary>
    /// Maps pack type values to counters read from fixed slots 0–8 and 11; slots 9 and 10 are not
    /// reported.
    /// </summary>
    public Dictionary<int, int> GetOpenedPacksInfo()
    {
        Dictionary<int, int> retVal = new Dictionary<int, int>();
        retVal.Add((int)StickerPack.PackType.MEGATOMIC, memento.packsOpened[4]);
        retVal.Add((int)StickerPack.PackType.PACK_OF_PACKS, memento.packsOpened[11]);
        retVal.Add((int)StickerPack.PackType.JUMBO, memento.packsOpened[2]);
        retVal.Add((int)StickerPack.PackType.REGULAR, memento.packsOpened[0]);
        retVal.Add((int)StickerPack.PackType.SPECIAL, memento.packsOpened[1]);
        retVal.Add((int)StickerPack.PackType.MAGIC, memento.packsOpened[3]);
        retVal.Add((int)StickerPack.PackType.TNT, memento.packsOpened[6]);
        retVal.Add((int)StickerPack.PackType.ULTRA, memento.packsOpened[7]);
        retVal.Add((int)StickerPack.PackType.FLOYD, memento.packsOpened[8]);
        retVal.Add((int)StickerPack.PackType.FREE, memento.packsOpened[5]);
        return retVal;
    }

    /// <summary>
    /// Loads the HD image asynchronously; the callback gets a Sprite when loading ends.
    /// </summary>
    public void GetHDSpriteFromSticker(Sticker sticker, Action<Sprite> callback)
    {
        StartCoroutine(LoadSticker(STICKERS_BUNDLE_NAME, sticker.GetHdStickerName(), callback));
    }

    /// <summary>
    /// Loads the HD image asynchronously; the callback gets the raw Texture2D, or null on failure.
    /// </summary>
    public void GetHDTextureFromSticker(Sticker sticker, Action<Texture2D> callback)
    {
        StartCoroutine(LoadSticker(STICKERS_BUNDLE_NAME, sticker.GetHdStickerName(), callback));
    }

    /// <summary>
    /// Holds the nested load coroutine while a request is running; set back to null when it ends.
    /// </summary>
    private Coroutine loadHDStickerCoroutine = null;
    /// <summary>
    /// With a 512-pixel texture, pixelsPerUnit is 512 / 34.133, about 15, so the sprite is about 34
    /// units wide.
    /// </summary>
    [Space]
    [SerializeField]
    private float hdStickerSizeInUnits = 34.133f; // 512px / 15px

    /// <summary>
    /// Requests the texture from the bundle and waits for it as a nested coroutine, then wraps it
    /// in a centred Sprite. When the request cannot be made, the callback gets null.
    /// </summary>
    private IEnumerator LoadSticker(string assetBundleName, string fileName, Action<Sprite> callback)
    {
        AssetBundleLoadAssetOperation request = AssetBundleManager.LoadAssetAsync(assetBundleName, fileName, typeof(Texture2D));
        if (request == null)
        {
            callback(null);
            yield break;
        }

        loadHDStickerCoroutine = StartCoroutine(request);
        yield return loadHDStickerCoroutine;
        loadHDStickerCoroutine = null;

        Texture2D tex = request.GetAsset<Texture2D>();

        Sprite spr;

        if (tex == null)
        {
            // A texture that did not load still yields a Sprite, an empty one, and an error is
            // logged, so the callback always receives an object here.
            spr = Sprite.Create(new Texture2D(0, 0), new Rect(), Vector2.zero);
            Log.e("Error loading sticker, asset bundle: " + assetBundleName + ", file name: " + fileName);
        }
        else
        {
            // The width decides the scale, so every HD sticker has the same width in world units
            // whatever its pixel size.
            float pixelsPerUnit = tex.width / hdStickerSizeInUnits;
            spr = Sprite.Create(tex, new Rect(0, 0, tex.width, tex.height), Vector2.one / 2, pixelsPerUnit);
            spr.name = tex.name;
        }


        callback(spr);
    }

    /// <summary>
    /// Same request and wait as the Sprite overload, but the texture goes to the callback unchanged
    /// and may be null.
    /// </summary>
    private IEnumerator LoadSticker(string assetBundleName, string fileName, Action<Texture2D> callback)
    {
        AssetBundleLoadAssetOperation request = AssetBundleManager.LoadAssetAsync(assetBundleName, fileName, typeof(Texture2D));
        if (request == null)
        {
            callback(null);
            yield break;
        }

        loadHDStickerCoroutine = StartCoroutine(request);
        yield return loadHDStickerCoroutine;
        loadHDStickerCoroutine = null;

        Texture2D tex = request.GetAsset<Texture2D>();

        callback(tex);
    }

    /// <summary>
    /// Size of the combined array, Floyd stickers included.
    /// </summary>
    public int GetTotalStickersCount()
    {
        return this.stickerCollection.Length;
    }

    /// <summary>
    /// Number of distinct stickers with at least one pasted copy; unpasted copies do not count.
    /// </summary>
    public int GetPastedStickersCount()
    {
        int ret = 0;
        for (int i = 0; i < this.stickerCollection.Length; i++)
        {
            if (this.inventory.CountInventory(this.stickerCollection[i].GetID()) > 0)
            {
                ret++;
            }
        }
        return ret;
    }

    /// <summary>
    /// Describes a shop box. TNT, JUMBO and PACK_OF_PACKS list their configured pack types and coin
    /// amount; any other type returns an empty description.
    /// </summary>
    public StickerPackBoxInfo GetBoxDescriptionInfo(StickerPack.PackType type)
    {
        StickerPackBoxInfo retVal;
        retVal = new StickerPackBoxInfo();

        List<StickerPack.PackType> typesList = new List<StickerPack.PackType>();

        switch (type)
        {
            case StickerPack.PackType.TNT:
                retVal.coins = this.coinsInTNTPack;
                typesList.Add(this.TNTPacksPack1);
                typesList.Add(this.TNTPacksPack2);
                typesList.Add(this.TNTPacksPack3);
                break;
            case StickerPack.PackType.JUMBO:
                retVal.coins = this.coinsInJumboPack;
                typesList.Add(this.JumboPacksPack1);
                typesList.Add(this.JumboPacksPack2);
                typesList.Add(this.JumboPacksPack3);
                typesList.Add(this.JumboPacksPack4);
                typesList.Add(this.JumboPacksPack5);
                typesList.Add(this.JumboPacksPack6);
                typesList.Add(this.JumboPacksPack7);
                break;
            case StickerPack.PackType.PACK_OF_PACKS:
                retVal.coins = this.coinsInPackOfPacks;
                typesList.Add(this.packOfPacksPack1);
                typesList.Add(this.packOfPacksPack2);
                typesList.Add(this.packOfPacksPack3);
                typesList.Add(this.packOfPacksPack4);
                typesList.Add(this.packOfPacksPack5);
                typesList.Add(this.packOfPacksPack6);
                typesList.Add(this.packOfPacksPack7);
                typesList.Add(this.packOfPacksPack8);
                typesList.Add(this.packOfPacksPack9);
                typesList.Add(this.packOfPacksPack10);
                typesList.Add(this.packOfPacksPack11);
                typesList.Add(this.packOfPacksPack12);
                break;
        }

        // Only regular, special, magic and ultra packs add to the totals; other listed types are
        // ignored. Example: seven regular packs of 3 common and 1 rare give 7 regular packs, 28
        // stickers and at least 7 rares. Legendary amounts count toward the total only.
        foreach (StickerPack.PackType t in typesList)
        {
            switch (t)
            {
                case StickerPack.PackType.REGULAR:
                    retVal.regularPacksAmount += 1;
                    retVal.totalStickers += this.commonStickersAmountRegularPack
                                        + this.rareStickersAmountRegularPack
                                        + this.epicStickersAmountRegularPack
                                        + this.legendaryStickersAmountRegularPack;

                    retVal.rareStickersAtLeast += this.rareStickersAmountRegularPack;
                    retVal.epicStickersAtLeast += this.epicStickersAmountRegularPack;

                    break;
                case StickerPack.PackType.SPECIAL:
                    retVal.specialPacksAmount += 1;
                    retVal.totalStickers += this.commonStickersAmountSpecialPack
                                        + this.rareStickersAmountSpecialPack
                                        + this.epicStickersAmountSpecialPack
                                        + this.legendaryStickersAmountSpecialPack;

                    retVal.rareStickersAtLeast += this.rareStickersAmountSpecialPack;
                    retVal.epicStickersAtLeast += this.epicStickersAmountSpecialPack;

                    break;
                case StickerPack.PackType.MAGIC:
                    retVal.magicPacksAmount += 1;
                    retVal.totalStickers += this.commonStickersAmountMagicPack
                                        + this.rareStickersAmountMagicPack
                                        + this.epicStickersAmountMagicPack
                                        + this.legendaryStickersAmountMagicPack;

                    retVal.rareStickersAtLeast += this.rareStickersAmountMagicPack;
                    retVal.epicStickersAtLeast += this.epicStickersAmountMagicPack;

                    break;
                case StickerPack.PackType.ULTRA:
                    retVal.ultraPacksAmount += 1;
                    retVal.totalStickers += this.commonStickersAmountUltraPack
                                        + this.rareStickersAmountUltraPack
                                        + this.epicStickersAmountUltraPack
                                        + this.legendaryStickersAmountUltraPack;

                    retVal.rareStickersAtLeast += this.rareStickersAmountUltraPack;
                    retVal.epicStickersAtLeast += this.epicStickersAmountUltraPack;

                    break;
                default:
                    break;
            }
        }
        return retVal;
    }

    /// <summary>
    /// Pastes every waiting copy, one ProcessSticker call each. Each call rescans the inventory and
    /// refreshes the metrics.
    /// </summary>
    private void ProcessAllStckers()
    {
        Sticker[] stickersToProcess = this.GetAllStickersToProcess();
        for (int i = 0; i < stickersToProcess.Length; i++)
        {
            this.ProcessSticker(stickersToProcess[i]);
        }
    }
}
