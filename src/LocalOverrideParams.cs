/*
 * Holds design-tunable store, timer, avatar-stat and ad-placement values on a Unity component and
 * pushes each one into the Services singleton as a local override under a slash-separated key. On
 * Awake the instance is first handed to RemoteGameDesign.ProcessInstanceParams and only then are
 * the field values read and registered, so anything that call does to the fields is what gets
 * registered. The same registration pass is hooked to PlatformServices.OnGameWillRestart from
 * Start and unhooked in OnDestroy, so each restart registers the then-current field values again.
 * Every pass ends with a single commit on the Services instance after all keys are registered.
 */
using UnityEngine;
using System.Collections;
using TaldeDex;

/// <summary>
/// Every public field is tagged with GameDesignParam and a group label ("STORE", "AVATAR STATS" or
/// "LEVEL"); the group label does not decide where a value lands, because each field's key is
/// chosen by hand in CommitLocalOverrides. Fields without an initializer start at 0, 0.0 or false
/// by the language rules, and as public serialized fields of a MonoBehaviour their values can also
/// be set in the Unity Inspector, which then replaces the initializer shown here.
/// </summary>
public class LocalOverrideParams : MonoBehaviour
{
    /// <summary>
    /// The six awake costs are registered as pay_count under product ids timer.awake_base through
    /// timer.awake_bubbler, while the matching cooldown, rounds and rent-time values go under
    /// store/timer/awake_* keys, so one avatar's settings are split across two key trees.
    /// </summary>
    [GameDesignParam("STORE", "", Help = "Cost to awake base Floyd.")]
    public long awakeCostBase = 5000;

    [GameDesignParam("STORE", "", Help = "Cost to awake bomber Floyd.")]
    public long awakeCostBomber = 12000;

    [GameDesignParam("STORE", "", Help = "Cost to awake shotgun Floyd.")]
    public long awakeCostShotgun = 6000;

    [GameDesignParam("STORE", "", Help = "Cost to flame base Floyd.")]
    public long awakeCostFlame = 8000;

    [GameDesignParam("STORE", "", Help = "Cost to gunner base Floyd.")]
    public long awakeCostGunner = 10000;

    [GameDesignParam("STORE", "", Help = "Cost to bubbler base Floyd.")]
    public long awakeCostBubbler = 8000;

    /// <summary>
    /// These six factors have no initializer and so are 0.0 unless set elsewhere; each is
    /// registered as price_increment_factor on the same timer.awake_* product that receives the
    /// matching awake cost as pay_count.
    /// </summary>
    [GameDesignParam("STORE", "", Help = "Increment factor base Floyd.")]
    public double awakeCostFactorBase;

    [GameDesignParam("STORE", "", Help = "Increment factor bomber Floyd.")]
    public double awakeCostFactorBomber;

    [GameDesignParam("STORE", "", Help = "Increment factor shotgun Floyd.")]
    public double awakeCostFactorShotgun;

    [GameDesignParam("STORE", "", Help = "Increment factor flame Floyd.")]
    public double awakeCostFactorFlame;

    [GameDesignParam("STORE", "", Help = "Increment factor gunner Floyd.")]
    public double awakeCostFactorGunner;

    [GameDesignParam("STORE", "", Help = "Increment factor bubbler Floyd.")]
    public double awakeCostFactorBubbler;



    /// <summary>
    /// Six blocks of twelve fields follow, one block each for base, gunner, bomber, flame, bubbler
    /// and shotgun, each holding a long price and a double increment for damage, push, firerate,
    /// midshoot, supershoot and rounds, which is 72 fields in all. None has an initializer, so all
    /// start at 0 or 0.0.
    /// </summary>
    [GameDesignParam("AVATAR STATS", "", Help = "")]
    public long statBaseDamagePrice;
    [GameDesignParam("AVATAR STATS", "", Help = "")]
    public double statBaseDamageIncrement;
    [GameDesignParam("AVATAR STATS", "", Help = "")]
    public long statBasePushPrice;
    [GameDesignParam("AVATAR STATS", "", Help = "")]
    public double statBasePushIncrement;
    [GameDesignParam("AVATAR STATS", "", Help = "")]
    public long statBaseFireratePrice;
    [GameDesignParam("AVATAR STATS", "", Help = "")]
    public double statBaseFirerateIncrement;
    [GameDesignParam("AVATAR STATS", "", Help = "")]
    public long statBaseMidshootPrice;
    [GameDesignParam("AVATAR STATS", "", Help = "")]
    public double statBaseMidshootIncrement;
    [GameDesignParam("AVATAR STATS", "", Help = "")]
    public long statBaseSupershootPrice;
    [GameDesignParam("AVATAR STATS", "", Help = "")]
    public double statBaseSupershootIncrement;
    [GameDesignParam("AVATAR STATS", "", Help = "")]
    public long statBaseRoundsPrice;
    [GameDesignParam("AVATAR STATS", "", Help = "")]
    public double statBaseRoundsIncrement;

    /// <summary>
    /// The gunner block mirrors the base block field for field; its values go to product ids that
    /// differ only by the word gunner in stat_lvlup_gunner_*.
    /// </summary>
    [GameDesignParam("AVATAR STATS", "", Help = "")]
    public long statGunnerDamagePrice;
    [GameDesignParam("AVATAR STATS", "", Help = "")]
    public double statGunnerDamageIncrement;
    [GameDesignParam("AVATAR STATS", "", Help = "")]
    public long statGunnerPushPrice;
    [GameDesignParam("AVATAR STATS", "", Help = "")]
    public double statGunnerPushIncrement;
    [GameDesignParam("AVATAR STATS", "", Help = "")]
    public long statGunnerFireratePrice;
    [GameDesignParam("AVATAR STATS", "", Help = "")]
    public double statGunnerFirerateIncrement;
    [GameDesignParam("AVATAR STATS", "", Help = "")]
    public long statGunnerMidshootPrice;
    [GameDesignParam("AVATAR STATS", "", Help = "")]
    public double statGunnerMidshootIncrement;
    [GameDesignParam("AVATAR STATS", "", Help = "")]
    public long statGunnerSupershootPrice;
    [GameDesignParam("AVATAR STATS", "", Help = "")]
    public double statGunnerSupershootIncrement;
    [GameDesignParam("AVATAR STATS", "", Help = "")]
    public long statGunnerRoundsPrice;
    [GameDesignParam("AVATAR STATS", "", Help = "")]
    public double statGunnerRoundsIncrement;

    /// <summary>
    /// The bomber block follows the same twelve-field layout and feeds the stat_lvlup_bomber_*
    /// product ids.
    /// </summary>
    [GameDesignParam("AVATAR STATS", "", Help = "")]
    public long statBomberDamagePrice;
    [GameDesignParam("AVATAR STATS", "", Help = "")]
    public double statBomberDamageIncrement;
    [GameDesignParam("AVATAR STATS", "", Help = "")]
    public long statBomberPushPrice;
    [GameDesignParam("AVATAR STATS", "", Help = "")]
    public double statBomberPushIncrement;
    [GameDesignParam("AVATAR STATS", "", Help = "")]
    public long statBomberFireratePrice;
    [GameDesignParam("AVATAR STATS", "", Help = "")]
    public double statBomberFirerateIncrement;
    [GameDesignParam("AVATAR STATS", "", Help = "")]
    public long statBomberMidshootPrice;
    [GameDesignParam("AVATAR STATS", "", Help = "")]
    public double statBomberMidshootIncrement;
    [GameDesignParam("AVATAR STATS", "", Help = "")]
    public long statBomberSupershootPrice;
    [GameDesignParam("AVATAR STATS", "", Help = "")]
    public double statBomberSupershootIncrement;
    [GameDesignParam("AVATAR STATS", "", Help = "")]
    public long statBomberRoundsPrice;
    [GameDesignParam("AVATAR STATS", "", Help = "")]
    public double statBomberRoundsIncrement;


    /// <summary>
    /// The flame block follows the same twelve-field layout and feeds the stat_lvlup_flame_*
    /// product ids.
    /// </summary>
    [GameDesignParam("AVATAR STATS", "", Help = "")]
    public long statFlameDamagePrice;
    [GameDesignParam("AVATAR STATS", "", Help = "")]
    public double statFlameDamageIncrement;
    [GameDesignParam("AVATAR STATS", "", Help = "")]
    public long statFlamePushPrice;
    [GameDesignParam("AVATAR STATS", "", Help = "")]
    public double statFlamePushIncrement;
    [GameDesignParam("AVATAR STATS", "", Help = "")]
    public long statFlameFireratePrice;
    [GameDesignParam("AVATAR STATS", "", Help = "")]
    public double statFlameFirerateIncrement;
    [GameDesignParam("AVATAR STATS", "", Help = "")]
    public long statFlameMidshootPrice;
    [GameDesignParam("AVATAR STATS", "", Help = "")]
    public double statFlameMidshootIncrement;
    [GameDesignParam("AVATAR STATS", "", Help = "")]
    public long statFlameSupershootPrice;
    [GameDesignParam("AVATAR STATS", "", Help = "")]
    public double statFlameSupershootIncrement;
    [GameDesignParam("AVATAR STATS", "", Help = "")]
    public long statFlameRoundsPrice;
    [GameDesignParam("AVATAR STATS", "", Help = "")]
    public double statFlameRoundsIncrement;

    /// <summary>
    /// The bubbler block follows the same twelve-field layout and feeds the stat_lvlup_bubbler_*
    /// product ids.
    /// </summary>
    [GameDesignParam("AVATAR STATS", "", Help = "")]
    public long statBubblerDamagePrice;
    [GameDesignParam("AVATAR STATS", "", Help = "")]
    public double statBubblerDamageIncrement;
    [GameDesignParam("AVATAR STATS", "", Help = "")]
    public long statBubblerPushPrice;
    [GameDesignParam("AVATAR STATS", "", Help = "")]
    public double statBubblerPushIncrement;
    [GameDesignParam("AVATAR STATS", "", Help = "")]
    public long statBubblerFireratePrice;
    [GameDesignParam("AVATAR STATS", "", Help = "")]
    public double statBubblerFirerateIncrement;
    [GameDesignParam("AVATAR STATS", "", Help = "")]
    public long statBubblerMidshootPrice;
    [GameDesignParam("AVATAR STATS", "", Help = "")]
    public double statBubblerMidshootIncrement;
    [GameDesignParam("AVATAR STATS", "", Help = "")]
    public long statBubblerSupershootPrice;
    [GameDesignParam("AVATAR STATS", "", Help = "")]
    public double statBubblerSupershootIncrement;
    [GameDesignParam("AVATAR STATS", "", Help = "")]
    public long statBubblerRoundsPrice;
    [GameDesignParam("AVATAR STATS", "", Help = "")]
    public double statBubblerRoundsIncrement;

    /// <summary>
    /// The shotgun block is the last of the six and feeds the stat_lvlup_shotgun_* product ids.
    /// </summary>
    [GameDesignParam("AVATAR STATS", "", Help = "")]
    public long statShotgunDamagePrice;
    [GameDesignParam("AVATAR STATS", "", Help = "")]
    public double statShotgunDamageIncrement;
    [GameDesignParam("AVATAR STATS", "", Help = "")]
    public long statShotgunPushPrice;
    [GameDesignParam("AVATAR STATS", "", Help = "")]
    public double statShotgunPushIncrement;
    [GameDesignParam("AVATAR STATS", "", Help = "")]
    public long statShotgunFireratePrice;
    [GameDesignParam("AVATAR STATS", "", Help = "")]
    public double statShotgunFirerateIncrement;
    [GameDesignParam("AVATAR STATS", "", Help = "")]
    public long statShotgunMidshootPrice;
    [GameDesignParam("AVATAR STATS", "", Help = "")]
    public double statShotgunMidshootIncrement;
    [GameDesignParam("AVATAR STATS", "", Help = "")]
    public long statShotgunSupershootPrice;
    [GameDesignParam("AVATAR STATS", "", Help = "")]
    public double statShotgunSupershootIncrement;
    [GameDesignParam("AVATAR STATS", "", Help = "")]
    public long statShotgunRoundsPrice;
    [GameDesignParam("AVATAR STATS", "", Help = "")]
    public double statShotgunRoundsIncrement;

    [GameDesignParam("STORE", "", Help = "Time to use again base Floyd.")]
    public long cooldownBase = 30;
    [GameDesignParam("STORE", "", Help = "Time to use again bomber Floyd.")]
    public long cooldownBomber = 300;
    [GameDesignParam("STORE", "", Help = "Time to use again shotgun Floyd.")]
    public long cooldownShotgun = 240;
    [GameDesignParam("STORE", "", Help = "Time to use again flame Floyd.")]
    public long cooldownFlame = 120;
    [GameDesignParam("STORE", "", Help = "Time to use again gunner Floyd.")]
    public long cooldownGunner = 60;
    [GameDesignParam("STORE", "", Help = "Time to use again bubbler Floyd.")]
    public long cooldownBubbler = 60;
    /// <summary>
    /// The initializer multiplies out to 60 * 60 * 3 = 10800; the value goes to
    /// store/timer/pack_reward/cooldown.
    /// </summary>
    [GameDesignParam("STORE", "", Help = "Time to use again pack reward.")]
    public long cooldownPackReward = 60 * 60 * 3;

    /// <summary>
    /// This also evaluates to 10800 and, although grouped as "LEVEL", is registered under the store
    /// tree as store/timer/boss_stack/cooldown.
    /// </summary>
    [GameDesignParam("LEVEL", "", Help = "Time to fight again with a boss.")]
    public long cooldownBoss = 60 * 60 * 3;
    /// <summary>
    /// Registered as store/timer/boss_stack/rounds, the same boss_stack timer id that receives
    /// cooldownBoss, so the two are read together under one timer entry.
    /// </summary>
    [GameDesignParam("LEVEL", "", Help = "Boss max stack.")]
    public long bossStackAmount = 2;

    /// <summary>
    /// Each of the three promo durations starts at 30 * 60 = 1800 and is registered as a cooldown
    /// under store/timer/promo_bundle_blob, promo_bundle_small and promo_bundle_big respectively.
    /// </summary>
    [GameDesignParam("STORE", "", Help = "Blob Boss sticker promo duration.")]
    public long blobBossPromoDuration = 30 * 60;

    [GameDesignParam("STORE", "", Help = "Small bundle sticker promo duration.")]
    public long bundleSmallPromoDuration = 30 * 60;

    [GameDesignParam("STORE", "", Help = "Big bundle sticker promo duration.")]
    public long bundleBigPromoDuration = 30 * 60;

    [GameDesignParam("STORE", "", Help = "Blob Boss sticker promo duration.")]
    public long blobBossPromoPrice = 299;

    [GameDesignParam("STORE", "", Help = "Bundle A promo price.")]
    public double promoBundleAPrice = 499.0;

    [GameDesignParam("STORE", "", Help = "Bundle B promo price.")]
    public double promoBundleBPrice = 999.0;

    /// <summary>
    /// Rent times exist for the five non-base avatars only and are written under the same
    /// store/timer/awake_* ids as their cooldowns, with the key suffix rent_time.
    /// </summary>
    [GameDesignParam("STORE", "", Help = "Time to use a rented bomber Floyd.")]
    public long rentTimeBomber = 3600;
    [GameDesignParam("STORE", "", Help = "Time to use a rented shotgun Floyd.")]
    public long rentTimeShotgun = 3600;
    [GameDesignParam("STORE", "", Help = "Time to use a rented flame Floyd.")]
    public long rentTimeFlame = 3600;
    [GameDesignParam("STORE", "", Help = "Time to use a rented gunner Floyd.")]
    public long rentTimeGunner = 3600;
    [GameDesignParam("STORE", "", Help = "Time to use a rented bubbler Floyd.")]
    public long rentTimeBubbler = 3600;

    /// <summary>
    /// Rent costs are registered as pay_count on product ids timer.rent_bomber through
    /// timer.rent_bubbler, separate from the timer.awake_* products that hold the awake costs.
    /// </summary>
    [GameDesignParam("STORE", "", Help = "Cost to rent a bomber Floyd.")]
    public long rentCostBomber = 50;
    [GameDesignParam("STORE", "", Help = "Cost to rent a shotgun Floyd.")]
    public long rentCostShotgun = 50;
    [GameDesignParam("STORE", "", Help = "Cost to rent a flame Floyd.")]
    public long rentCostFlame = 50;
    [GameDesignParam("STORE", "", Help = "Cost to rent a gunner Floyd.")]
    public long rentCostGunner = 50;
    [GameDesignParam("STORE", "", Help = "Cost to rent a bubbler Floyd.")]
    public long rentCostBubbler = 50;

    [GameDesignParam("STORE", "", Help = "Rounds available with the base Floyd.")]
    public long roundsBase = 6;
    [GameDesignParam("STORE", "", Help = "Rounds available with the bomber Floyd.")]
    public long roundsBomber = 3;
    [GameDesignParam("STORE", "", Help = "Rounds available with the shotgun Floyd.")]
    public long roundsShotgun = 3;
    [GameDesignParam("STORE", "", Help = "Rounds available with the flame Floyd.")]
    public long roundsFlame = 3;
    [GameDesignParam("STORE", "", Help = "Rounds available with the gunner Floyd.")]
    public long roundsGunner = 3;
    [GameDesignParam("STORE", "", Help = "Rounds available with the bubbler Floyd.")]
    public long roundsBubbler = 3;

    /// <summary>
    /// These five flags are passed as bool values under store/force_active/avatar_*; they all start
    /// false, so nothing is forced unless a value is changed.
    /// </summary>
    [GameDesignParam("STORE", "", Help = "Force to unlock bomber Floyd.")]
    public bool haveAvatarBomber = false;
    [GameDesignParam("STORE", "", Help = "Force to unlock shotgun Floyd.")]
    public bool haveAvatarShotgun = false;
    [GameDesignParam("STORE", "", Help = "Force to unlock flame Floyd.")]
    public bool haveAvatarFlame = false;
    [GameDesignParam("STORE", "", Help = "Force to unlock gunner Floyd.")]
    public bool haveAvatarGunner = false;
    [GameDesignParam("STORE", "", Help = "Force to unlock bubbler Floyd.")]
    public bool haveAvatarBubbler = false;

    /// <summary>
    /// Registered as adnetwork/min_ad_interval, outside the per-placement keys that the following
    /// fields fill.
    /// </summary>
    [GameDesignParam("STORE", "", Help = "Ad network min interval.")]
    public long adMinInterval = 600;
    /// <summary>
    /// Min and max both start at 3, so the default skip range for the intermission placement has a
    /// single value.
    /// </summary>
    [GameDesignParam("STORE", "", Help = "Ad network intermission skip min.")]
    public long adIntermissionSkipMin = 3;
    [GameDesignParam("STORE", "", Help = "Ad network intermission skip max.")]
    public long adIntermissionSkipMax = 3;
    /// <summary>
    /// With no initializer this min is 0 while the max below is 20, giving a default time range of
    /// 0 to 20 for the intermission placement.
    /// </summary>
    [GameDesignParam("STORE", "", Help = "Ad network intermission time min.")]
    public long adIntermissionTimeMin;
    [GameDesignParam("STORE", "", Help = "Ad network intermission time max.")]
    public long adIntermissionTimeMax = 20;

    /// <summary>
    /// All eight game-over and start placement fields below have no initializer, so both placements
    /// register 0 for every skip and time bound unless set elsewhere.
    /// </summary>
    [GameDesignParam("STORE", "", Help = "Ad network game over skip min.")]
    public long adGameOverSkipMin;
    [GameDesignParam("STORE", "", Help = "Ad network game over skip max.")]
    public long adGameOverSkipMax;
    [GameDesignParam("STORE", "", Help = "Ad network game over time min.")]
    public long adGameOverTimeMin;
    [GameDesignParam("STORE", "", Help = "Ad network game over time max.")]
    public long adGameOverTimeMax;

    [GameDesignParam("STORE", "", Help = "Ad network death skip min.")]
    public long adDeathSkipMin = 999999999;
    [GameDesignParam("STORE", "", Help = "Ad network death skip max.")]
    public long adDeathSkipMax = 999999999;
    [GameDesignParam("STORE", "", Help = "Ad network death time min.")]
    public long adDeathTimeMin = 999999999;
    [GameDesignParam("STORE", "", Help = "Ad network death time max.")]
    public long adDeathTimeMax = 999999999;

    /// <summary>
    /// The start placement uses the same four-key layout as intermission, gameover and death:
    /// skip_count_min, skip_count_max, min_time and max_time under adnetwork/placement/start.
    /// </summary>
    [GameDesignParam("STORE", "", Help = "Ad network start skip min.")]
    public long adStartSkipMin;
    [GameDesignParam("STORE", "", Help = "Ad network start skip max.")]
    public long adStartSkipMax;
    [GameDesignParam("STORE", "", Help = "Ad network start time min.")]
    public long adStartTimeMin;
    [GameDesignParam("STORE", "", Help = "Ad network start time max.")]
    public long adStartTimeMax;

    /// <summary>
    /// Passed as a bool under adnetwork/disable_interstitial and starts false because it has no
    /// initializer.
    /// </summary>
    [GameDesignParam("STORE", "", Help = "Disable ads.")]
    public bool adsDisableInterstitial;

    [GameDesignParam("STORE", "", Help = "Daily gift timer.")]
    public long dailyGift = 1000;

    /// <summary>
    /// Registered under store/batch/gems/minutes_to_fill, paired with gemsFillCount under
    /// batch_fill_count in the same gems batch.
    /// </summary>
    [GameDesignParam("STORE", "", Help = "Time to gain new gems.")]
    public long gemsMinutesToFill = 60;
    [GameDesignParam("STORE", "", Help = "Gems amount to gain after timer reaches zero.")]
    public long gemsFillCount = 500;

    /// <summary>
    /// Unlike the other flags in this class this one starts true, and it is registered as
    /// store/disable_timers.
    /// </summary>
    [GameDesignParam("STORE", "", Help = "Disable timers from the console.")]
    public bool disableTimers = true;

    /// <summary>
    /// The five gem pack amounts are registered as count on product ids floyds.inapp.gems1 through
    /// floyds.inapp.gems5, in that order.
    /// </summary>
    [GameDesignParam("STORE", "", Help = "Gem pack 1 count.")]
    public long gemPack1 = 100;
    [GameDesignParam("STORE", "", Help = "Gem pack 2 count.")]
    public long gemPack2 = 600;
    [GameDesignParam("STORE", "", Help = "Gem pack 3 count.")]
    public long gemPack3 = 3000;
    [GameDesignParam("STORE", "", Help = "Gem pack 4 count.")]
    public long gemPack4 = 10000;
    [GameDesignParam("STORE", "", Help = "Gem pack 5 count.")]
    public long gemPack5 = 25000;

    /// <summary>
    /// Each coin pack registers two keys on one product: the Cost field as pay_count and the Give
    /// field as count. With the defaults every pack gives ten per unit paid, for example 100 gives
    /// 1000 and 10000 gives 100000.
    /// </summary>
    [GameDesignParam("STORE", "", Help = "Coins x1 pack cost.")]
    public long coinsPack1Cost = 100;
    [GameDesignParam("STORE", "", Help = "Coins x1 pack amount.")]
    public long coinsPack1Give = 1000;
    [GameDesignParam("STORE", "", Help = "Coins x5 pack cost.")]
    public long coinsPack5Cost = 500;
    [GameDesignParam("STORE", "", Help = "Coins x5 pack amount.")]
    public long coinsPack5Give = 5000;
    [GameDesignParam("STORE", "", Help = "Coins x10 pack cost.")]
    public long coinsPack10Cost = 1000;
    [GameDesignParam("STORE", "", Help = "Coins x10 pack amount.")]
    public long coinsPack10Give = 10000;
    [GameDesignParam("STORE", "", Help = "Coins x100 pack cost.")]
    public long coinsPack100Cost = 10000;
    [GameDesignParam("STORE", "", Help = "Coins x100 pack amount.")]
    public long coinsPack100Give = 100000;

    /// <summary>
    /// The three sticker pack prices go to pay_count on inventory.ingame.tnt_pack, jumbo_pack and
    /// collector_pack.
    /// </summary>
    [GameDesignParam("STORE", "", Help = "TNT sticker pack price.")]
    public long tntPack = 199;
    [GameDesignParam("STORE", "", Help = "Jumbo sticker pack price.")]
    public long jumboPack = 499;
    [GameDesignParam("STORE", "", Help = "Collector pack price.")]
    public long collectorPack = 1999;

    /// <summary>
    /// Skip-mission costs are registered as pay_count on ingame.skip_mission_easy, medium and hard;
    /// the defaults rise from 5000 to 15000 to 50000.
    /// </summary>
    [GameDesignParam("STORE", "", Help = "Skip mission cost for the easy difficulty.")]
    public long skipMissionCostEasy = 5000;
    [GameDesignParam("STORE", "", Help = "Skip mission cost for the medium difficulty.")]
    public long skipMissionCostMedium = 15000;
    [GameDesignParam("STORE", "", Help = "Skip mission cost for the hard difficulty.")]
    public long skipMissionCostHard = 50000;

    /// <summary>
    /// Despite the Help text these are registered as count on ingame.mission_*_reward products, not
    /// as pay_count.
    /// </summary>
    [GameDesignParam("STORE", "", Help = "Reward mission cost for the easy difficulty.")]
    public long rewardMissionEasy = 5;
    [GameDesignParam("STORE", "", Help = "Reward mission cost for the medium difficulty.")]
    public long rewardMissionMedium = 25;
    [GameDesignParam("STORE", "", Help = "Reward mission cost for the hard difficulty.")]
    public long rewardMissionHard = 50;
    /// <summary>
    /// Registered as pay_count on product ingame.world_selector.
    /// </summary>
    [GameDesignParam("STORE", "", Help = "Cost to unlock World Selector feature")]
    public long worldSelectorFeature = 500;

    /// <summary>
    /// Registered as pay_count on timer.boss_stack, the same product that also gets
    /// priceFactorBossTimer as base_factor.
    /// </summary>
    [GameDesignParam("STORE", "", Help = "Cost in plutonium to skip the wait timer for the next boss.")]
    public long costBossTimer = 80;

    /// <summary>
    /// This double goes under the key suffix base_factor, not price_increment_factor like the awake
    /// and stat factors.
    /// </summary>
    [GameDesignParam("STORE", "", Help = "Factor of price for the boss skip to cost when it's timer is approaching zero.")]
    public double priceFactorBossTimer = 0.5;

    /// <summary>
    /// These five slot prices are doubles registered under the suffix price rather than pay_count.
    /// The first one is used for five keys, avatar_slot_1_1 to avatar_slot_1_5, so changing it
    /// changes all five, while the other four each feed one key.
    /// </summary>
    [GameDesignParam("STORE", "", Help = "Cost to unlock 1 Floyd Slot.")]
    public double unlockCost1FloydSlot = 199;
    [GameDesignParam("STORE", "", Help = "Cost to unlock 2 Floyd Slot.")]
    public double unlockCost2FloydSlot = 299;
    [GameDesignParam("STORE", "", Help = "Cost to unlock 3 Floyd Slot.")]
    public double unlockCost3FloydSlot = 399;
    [GameDesignParam("STORE", "", Help = "Cost to unlock 4 Floyd Slot.")]
    public double unlockCost4FloydSlot = 499;
    [GameDesignParam("STORE", "", Help = "Cost to unlock 5 Floyd Slot.")]
    public double unlockCost5FloydSlot = 599;

    /// <summary>
    /// Registered as price on floyds.inapp.open_pack_reward2.
    /// </summary>
    [GameDesignParam("STORE", "", Help = "Cost to unlock 1 more free pack.")]
    public double unlockCostFreePack = 199;

    /// <summary>
    /// Both boost costs are registered as pay_count, on ingame.double_coins and ingame.double_time.
    /// </summary>
    [GameDesignParam("STORE", "", Help = "Cost to unlock Double Coins in game boost")]
    public long doubleCoinsBoost = 100;
    [GameDesignParam("STORE", "", Help = "Cost to unlock Double Time in game boost")]
    public long doubleTimeBoost = 100;

    /// <summary>
    /// Registered as price on floyds.inapp.disable_timers; it is separate from the boolean
    /// disableTimers, which goes to store/disable_timers.
    /// </summary>
    [GameDesignParam("STORE", "", Help = "Cost to desable Boss Stack Cooldown and reset Floyds")]
    public double disableTimersFeature = 499;


    /// <summary>
    /// Awake runs before Start, so this first registration pass happens before the restart handler
    /// is hooked up.
    /// </summary>
    void Awake() {
        // Processing the instance comes before the commit so that any changes this call makes to
        // the tagged fields are already in place when CommitLocalOverrides reads them; swapping
        // the two lines would register the values from before processing.
        RemoteGameDesign.ProcessInstanceParams(this);
        CommitLocalOverrides();
    }

    /// <summary>
    /// Subscribing here rather than in Awake means restart events only reach instances that got as
    /// far as Start.
    /// </summary>
    void Start()
    {
        // The handler is the private CommitLocalOverrides of this instance, so each restart
        // re-reads whatever values the fields hold at that moment and registers them again.
        PlatformServices.OnGameWillRestart += CommitLocalOverrides;
    }
    
    /// <summary>
    /// Removing the handler here keeps the event from calling into a destroyed component; if the
    /// object is destroyed before Start ran, the removal finds no handler and does nothing, as C#
    /// event removal allows.
    /// </summary>
    void OnDestroy()
    {
        PlatformServices.OnGameWillRestart -= CommitLocalOverrides;
    }

    /// <summary>
    /// Performs one full registration pass: each key gets a value read from a field at call time,
    /// and the Services commit is called once at the end. It runs once from Awake and once per
    /// OnGameWillRestart while the component is alive.
    /// </summary>
    void CommitLocalOverrides()
    {
    	// Logs a fixed message on every pass, so it appears once at startup and once more per
    	// restart event.
    	Log.d("COMMIT LOCAL OVERRIDES!!!!!");
    	
    	// Each call fetches Services.GetInstance() again rather than caching it; values are passed
    	// with their field type, and the method accepts long, double and bool arguments.
    	Services.GetInstance().RegisterLocalOverride("store/product/floyds.inapp.gems1/count", gemPack1);
    	Services.GetInstance().RegisterLocalOverride("store/product/floyds.inapp.gems2/count", gemPack2);
    	Services.GetInstance().RegisterLocalOverride("store/product/floyds.inapp.gems3/count", gemPack3);
    	Services.GetInstance().RegisterLocalOverride("store/product/floyds.inapp.gems4/count", gemPack4);
    	Services.GetInstance().RegisterLocalOverride("store/product/floyds.inapp.gems5/count", gemPack5);

    	// Each coin pack registers pay_count and count on one product id, taken from its Cost and
    	// Give fields.
    	Services.GetInstance().RegisterLocalOverride("store/product/ingame.coins1/pay_count", coinsPack1Cost);
    	Services.GetInstance().RegisterLocalOverride("store/product/ingame.coins1/count", coinsPack1Give);
        
    	Services.GetInstance().RegisterLocalOverride("store/product/ingame.coins5/pay_count", coinsPack5Cost);
    	Services.GetInstance().RegisterLocalOverride("store/product/ingame.coins5/count", coinsPack5Give);
    	
    	Services.GetInstance().RegisterLocalOverride("store/product/ingame.coins10/pay_count", coinsPack10Cost);
    	Services.GetInstance().RegisterLocalOverride("store/product/ingame.coins10/count", coinsPack10Give);

    	Services.GetInstance().RegisterLocalOverride("store/product/ingame.coins100/pay_count", coinsPack100Cost);
    	Services.GetInstance().RegisterLocalOverride("store/product/ingame.coins100/count", coinsPack100Give);

    	// Only pay_count is registered for the sticker packs; they get no count key here.
    	Services.GetInstance().RegisterLocalOverride("store/product/inventory.ingame.tnt_pack/pay_count", tntPack);
    	Services.GetInstance().RegisterLocalOverride("store/product/inventory.ingame.jumbo_pack/pay_count", jumboPack);
    	Services.GetInstance().RegisterLocalOverride("store/product/inventory.ingame.collector_pack/pay_count", collectorPack);

    	// The 72 stat calls follow one pattern: for each of six avatars and six stats, the price
    	// field goes to pay_count and the increment field to price_increment_factor on
    	// inventory.ingame.stat_lvlup_<avatar>_<stat>. A new stat needs both a price and an
    	// increment line to match.
    	Services.GetInstance().RegisterLocalOverride("store/product/inventory.ingame.stat_lvlup_base_damage/pay_count", statBaseDamagePrice);
    	Services.GetInstance().RegisterLocalOverride("store/product/inventory.ingame.stat_lvlup_base_damage/price_increment_factor", statBaseDamageIncrement);
    	Services.GetInstance().RegisterLocalOverride("store/product/inventory.ingame.stat_lvlup_base_push/pay_count", statBasePushPrice);
    	Services.GetInstance().RegisterLocalOverride("store/product/inventory.ingame.stat_lvlup_base_push/price_increment_factor", statBasePushIncrement);
    	Services.GetInstance().RegisterLocalOverride("store/product/inventory.ingame.stat_lvlup_base_firerate/pay_count", statBaseFireratePrice);
    	Services.GetInstance().RegisterLocalOverride("store/product/inventory.ingame.stat_lvlup_base_firerate/price_increment_factor", statBaseFirerateIncrement);
    	Services.GetInstance().RegisterLocalOverride("store/product/inventory.ingame.stat_lvlup_base_midshoot/pay_count", statBaseMidshootPrice);
    	Services.GetInstance().RegisterLocalOverride("store/product/inventory.ingame.stat_lvlup_base_midshoot/price_increment_factor", statBaseMidshootIncrement);
    	Services.GetInstance().RegisterLocalOverride("store/product/inventory.ingame.stat_lvlup_base_supershoot/pay_count", statBaseSupershootPrice);
    	Services.GetInstance().RegisterLocalOverride("store/product/inventory.ingame.stat_lvlup_base_supershoot/price_increment_factor", statBaseSupershootIncrement);
    	Services.GetInstance().RegisterLocalOverride("store/product/inventory.ingame.stat_lvlup_base_rounds/pay_count", statBaseRoundsPrice);
    	Services.GetInstance().RegisterLocalOverride("store/product/inventory.ingame.stat_lvlup_base_rounds/price_increment_factor", statBaseRoundsIncrement);

    	// Gunner keys are registered in the same stat order as base: damage, push, firerate,
    	// midshoot, supershoot, rounds.
    	Services.GetInstance().RegisterLocalOverride("store/product/inventory.ingame.stat_lvlup_gunner_damage/pay_count", statGunnerDamagePrice);
    	Services.GetInstance().RegisterLocalOverride("store/product/inventory.ingame.stat_lvlup_gunner_damage/price_increment_factor", statGunnerDamageIncrement);
    	Services.GetInstance().RegisterLocalOverride("store/product/inventory.ingame.stat_lvlup_gunner_push/pay_count", statGunnerPushPrice);
    	Services.GetInstance().RegisterLocalOverride("store/product/inventory.ingame.stat_lvlup_gunner_push/price_increment_factor", statGunnerPushIncrement);
    	Services.GetInstance().RegisterLocalOverride("store/product/inventory.ingame.stat_lvlup_gunner_firerate/pay_count", statGunnerFireratePrice);
    	Services.GetInstance().RegisterLocalOverride("store/product/inventory.ingame.stat_lvlup_gunner_firerate/price_increment_factor", statGunnerFirerateIncrement);
    	Services.GetInstance().RegisterLocalOverride("store/product/inventory.ingame.stat_lvlup_gunner_midshoot/pay_count", statGunnerMidshootPrice);
    	Services.GetInstance().RegisterLocalOverride("store/product/inventory.ingame.stat_lvlup_gunner_midshoot/price_increment_factor", statGunnerMidshootIncrement);
    	Services.GetInstance().RegisterLocalOverride("store/product/inventory.ingame.stat_lvlup_gunner_supershoot/pay_count", statGunnerSupershootPrice);
    	Services.GetInstance().RegisterLocalOverride("store/product/inventory.ingame.stat_lvlup_gunner_supershoot/price_increment_factor", statGunnerSupershootIncrement);
    	Services.GetInstance().RegisterLocalOverride("store/product/inventory.ingame.stat_lvlup_gunner_rounds/pay_count", statGunnerRoundsPrice);
    	Services.GetInstance().RegisterLocalOverride("store/product/inventory.ingame.stat_lvlup_gunner_rounds/price_increment_factor", statGunnerRoundsIncrement);

    	// Bomber keys follow the same pairing of pay_count and price_increment_factor.
    	Services.GetInstance().RegisterLocalOverride("store/product/inventory.ingame.stat_lvlup_bomber_damage/pay_count", statBomberDamagePrice);
    	Services.GetInstance().RegisterLocalOverride("store/product/inventory.ingame.stat_lvlup_bomber_damage/price_increment_factor", statBomberDamageIncrement);
    	Services.GetInstance().RegisterLocalOverride("store/product/inventory.ingame.stat_lvlup_bomber_push/pay_count", statBomberPushPrice);
    	Services.GetInstance().RegisterLocalOverride("store/product/inventory.ingame.stat_lvlup_bomber_push/price_increment_factor", statBomberPushIncrement);
    	Services.GetInstance().RegisterLocalOverride("store/product/inventory.ingame.stat_lvlup_bomber_firerate/pay_count", statBomberFireratePrice);
    	Services.GetInstance().RegisterLocalOverride("store/product/inventory.ingame.stat_lvlup_bomber_firerate/price_increment_factor", statBomberFirerateIncrement);
    	Services.GetInstance().RegisterLocalOverride("store/product/inventory.ingame.stat_lvlup_bomber_midshoot/pay_count", statBomberMidshootPrice);
    	Services.GetInstance().RegisterLocalOverride("store/product/inventory.ingame.stat_lvlup_bomber_midshoot/price_increment_factor", statBomberMidshootIncrement);
    	Services.GetInstance().RegisterLocalOverride("store/product/inventory.ingame.stat_lvlup_bomber_supershoot/pay_count", statBomberSupershootPrice);
    	Services.GetInstance().RegisterLocalOverride("store/product/inventory.ingame.stat_lvlup_bomber_supershoot/price_increment_factor", statBomberSupershootIncrement);
    	Services.GetInstance().RegisterLocalOverride("store/product/inventory.ingame.stat_lvlup_bomber_rounds/pay_count", statBomberRoundsPrice);
    	Services.GetInstance().RegisterLocalOverride("store/product/inventory.ingame.stat_lvlup_bomber_rounds/price_increment_factor", statBomberRoundsIncrement);

    	// Flame keys follow the same pairing of pay_count and price_increment_factor.
    	Services.GetInstance().RegisterLocalOverride("store/product/inventory.ingame.stat_lvlup_flame_damage/pay_count", statFlameDamagePrice);
    	Services.GetInstance().RegisterLocalOverride("store/product/inventory.ingame.stat_lvlup_flame_damage/price_increment_factor", statFlameDamageIncrement);
    	Services.GetInstance().RegisterLocalOverride("store/product/inventory.ingame.stat_lvlup_flame_push/pay_count", statFlamePushPrice);
    	Services.GetInstance().RegisterLocalOverride("store/product/inventory.ingame.stat_lvlup_flame_push/price_increment_factor", statFlamePushIncrement);
    	Services.GetInstance().RegisterLocalOverride("store/product/inventory.ingame.stat_lvlup_flame_firerate/pay_count", statFlameFireratePrice);
    	Services.GetInstance().RegisterLocalOverride("store/product/inventory.ingame.stat_lvlup_flame_firerate/price_increment_factor", statFlameFirerateIncrement);
    	Services.GetInstance().RegisterLocalOverride("store/product/inventory.ingame.stat_lvlup_flame_midshoot/pay_count", statFlameMidshootPrice);
    	Services.GetInstance().RegisterLocalOverride("store/product/inventory.ingame.stat_lvlup_flame_midshoot/price_increment_factor", statFlameMidshootIncrement);
    	Services.GetInstance().RegisterLocalOverride("store/product/inventory.ingame.stat_lvlup_flame_supershoot/pay_count", statFlameSupershootPrice);
    	Services.GetInstance().RegisterLocalOverride("store/product/inventory.ingame.stat_lvlup_flame_supershoot/price_increment_factor", statFlameSupershootIncrement);
    	Services.GetInstance().RegisterLocalOverride("store/product/inventory.ingame.stat_lvlup_flame_rounds/pay_count", statFlameRoundsPrice);
    	Services.GetInstance().RegisterLocalOverride("store/product/inventory.ingame.stat_lvlup_flame_rounds/price_increment_factor", statFlameRoundsIncrement);

    	// Bubbler keys follow the same pairing of pay_count and price_increment_factor.
    	Services.GetInstance().RegisterLocalOverride("store/product/inventory.ingame.stat_lvlup_bubbler_damage/pay_count", statBubblerDamagePrice);
    	Services.GetInstance().RegisterLocalOverride("store/product/inventory.ingame.stat_lvlup_bubbler_damage/price_increment_factor", statBubblerDamageIncrement);
    	Services.GetInstance().RegisterLocalOverride("store/product/inventory.ingame.stat_lvlup_bubbler_push/pay_count", statBubblerPushPrice);
    	Services.GetInstance().RegisterLocalOverride("store/product/inventory.ingame.stat_lvlup_bubbler_push/price_increment_factor", statBubblerPushIncrement);
    	Services.GetInstance().RegisterLocalOverride("store/product/inventory.ingame.stat_lvlup_bubbler_firerate/pay_count", statBubblerFireratePrice);
    	Services.GetInstance().RegisterLocalOverride("store/product/inventory.ingame.stat_lvlup_bubbler_firerate/price_increment_factor", statBubblerFirerateIncrement);
    	Services.GetInstance().RegisterLocalOverride("store/product/inventory.ingame.stat_lvlup_bubbler_midshoot/pay_count", statBubblerMidshootPrice);
    	Services.GetInstance().RegisterLocalOverride("store/product/inventory.ingame.stat_lvlup_bubbler_midshoot/price_increment_factor", statBubblerMidshootIncrement);
    	Services.GetInstance().RegisterLocalOverride("store/product/inventory.ingame.stat_lvlup_bubbler_supershoot/pay_count", statBubblerSupershootPrice);
    	Services.GetInstance().RegisterLocalOverride("store/product/inventory.ingame.stat_lvlup_bubbler_supershoot/price_increment_factor", statBubblerSupershootIncrement);
    	Services.GetInstance().RegisterLocalOverride("store/product/inventory.ingame.stat_lvlup_bubbler_rounds/pay_count", statBubblerRoundsPrice);
    	Services.GetInstance().RegisterLocalOverride("store/product/inventory.ingame.stat_lvlup_bubbler_rounds/price_increment_factor", statBubblerRoundsIncrement);

    	// Shotgun keys complete the six avatar stat blocks.
    	Services.GetInstance().RegisterLocalOverride("store/product/inventory.ingame.stat_lvlup_shotgun_damage/pay_count", statShotgunDamagePrice);
    	Services.GetInstance().RegisterLocalOverride("store/product/inventory.ingame.stat_lvlup_shotgun_damage/price_increment_factor", statShotgunDamageIncrement);
    	Services.GetInstance().RegisterLocalOverride("store/product/inventory.ingame.stat_lvlup_shotgun_push/pay_count", statShotgunPushPrice);
    	Services.GetInstance().RegisterLocalOverride("store/product/inventory.ingame.stat_lvlup_shotgun_push/price_increment_factor", statShotgunPushIncrement);
    	Services.GetInstance().RegisterLocalOverride("store/product/inventory.ingame.stat_lvlup_shotgun_firerate/pay_count", statShotgunFireratePrice);
    	Services.GetInstance().RegisterLocalOverride("store/product/inventory.ingame.stat_lvlup_shotgun_firerate/price_increment_factor", statShotgunFirerateIncrement);
    	Services.GetInstance().RegisterLocalOverride("store/product/inventory.ingame.stat_lvlup_shotgun_midshoot/pay_count", statShotgunMidshootPrice);
    	Services.GetInstance().RegisterLocalOverride("store/product/inventory.ingame.stat_lvlup_shotgun_midshoot/price_increment_factor", statShotgunMidshootIncrement);
    	Services.GetInstance().RegisterLocalOverride("store/product/inventory.ingame.stat_lvlup_shotgun_supershoot/pay_count", statShotgunSupershootPrice);
    	Services.GetInstance().RegisterLocalOverride("store/product/inventory.ingame.stat_lvlup_shotgun_supershoot/price_increment_factor", statShotgunSupershootIncrement);
    	Services.GetInstance().RegisterLocalOverride("store/product/inventory.ingame.stat_lvlup_shotgun_rounds/pay_count", statShotgunRoundsPrice);
    	Services.GetInstance().RegisterLocalOverride("store/product/inventory.ingame.stat_lvlup_shotgun_rounds/price_increment_factor", statShotgunRoundsIncrement);


    	// Passes the boolean field, which defaults to true.
    	Services.GetInstance().RegisterLocalOverride("store/disable_timers", disableTimers);

    	// The two gems batch keys share the store/batch/gems prefix and differ only in the last
    	// segment.
    	Services.GetInstance().RegisterLocalOverride("store/batch/gems/minutes_to_fill", gemsMinutesToFill);
    	Services.GetInstance().RegisterLocalOverride("store/batch/gems/batch_fill_count", gemsFillCount);

    	// The awake costs sit under store/product/timer.awake_*, while the cooldowns further down
    	// use store/timer/awake_*; the avatar name is the same in both trees.
    	Services.GetInstance().RegisterLocalOverride("store/product/timer.awake_base/pay_count", awakeCostBase);
    	Services.GetInstance().RegisterLocalOverride("store/product/timer.awake_bomber/pay_count", awakeCostBomber);
    	Services.GetInstance().RegisterLocalOverride("store/product/timer.awake_shotgun/pay_count", awakeCostShotgun);
    	Services.GetInstance().RegisterLocalOverride("store/product/timer.awake_flame/pay_count", awakeCostFlame);
    	Services.GetInstance().RegisterLocalOverride("store/product/timer.awake_gunner/pay_count", awakeCostGunner);
    	Services.GetInstance().RegisterLocalOverride("store/product/timer.awake_bubbler/pay_count", awakeCostBubbler);
    	// The boss stack product gets its pay_count here and its base_factor further down, so its
    	// price settings are registered in two separate places.
    	Services.GetInstance().RegisterLocalOverride("store/product/timer.boss_stack/pay_count", costBossTimer);

    	// The six factors are registered on the same products as the awake costs above, in the
    	// same base-bomber-shotgun-flame-gunner-bubbler order.
    	Services.GetInstance().RegisterLocalOverride("store/product/timer.awake_base/price_increment_factor", awakeCostFactorBase);
    	Services.GetInstance().RegisterLocalOverride("store/product/timer.awake_bomber/price_increment_factor", awakeCostFactorBomber);
    	Services.GetInstance().RegisterLocalOverride("store/product/timer.awake_shotgun/price_increment_factor", awakeCostFactorShotgun);
    	Services.GetInstance().RegisterLocalOverride("store/product/timer.awake_flame/price_increment_factor", awakeCostFactorFlame);
    	Services.GetInstance().RegisterLocalOverride("store/product/timer.awake_gunner/price_increment_factor", awakeCostFactorGunner);
    	Services.GetInstance().RegisterLocalOverride("store/product/timer.awake_bubbler/price_increment_factor", awakeCostFactorBubbler);
    	
    	
    	// Rent costs are only registered for the five non-base avatars, matching the five rent
    	// time fields.
    	Services.GetInstance().RegisterLocalOverride("store/product/timer.rent_bomber/pay_count", rentCostBomber);
    	Services.GetInstance().RegisterLocalOverride("store/product/timer.rent_shotgun/pay_count", rentCostShotgun);
    	Services.GetInstance().RegisterLocalOverride("store/product/timer.rent_flame/pay_count", rentCostFlame);
    	Services.GetInstance().RegisterLocalOverride("store/product/timer.rent_gunner/pay_count", rentCostGunner);
    	Services.GetInstance().RegisterLocalOverride("store/product/timer.rent_bubbler/pay_count", rentCostBubbler);

    	// Cooldowns for all six avatars, then the pack reward, boss stack and three promo timers,
    	// all go under store/timer/<id>/cooldown.
    	Services.GetInstance().RegisterLocalOverride("store/timer/awake_base/cooldown", cooldownBase);
    	Services.GetInstance().RegisterLocalOverride("store/timer/awake_bomber/cooldown", cooldownBomber);
    	Services.GetInstance().RegisterLocalOverride("store/timer/awake_shotgun/cooldown", cooldownShotgun);
    	Services.GetInstance().RegisterLocalOverride("store/timer/awake_flame/cooldown", cooldownFlame);
    	Services.GetInstance().RegisterLocalOverride("store/timer/awake_gunner/cooldown", cooldownGunner);
    	Services.GetInstance().RegisterLocalOverride("store/timer/awake_bubbler/cooldown", cooldownBubbler);
    	// The pack reward timer has a cooldown only; no rounds or rent time is registered for it.
    	Services.GetInstance().RegisterLocalOverride("store/timer/pack_reward/cooldown", cooldownPackReward);
    	// The LEVEL-group boss values are registered under the store/timer tree together with the
    	// avatar timers.
    	Services.GetInstance().RegisterLocalOverride("store/timer/boss_stack/cooldown", cooldownBoss);
    	// The boss stack amount reuses the rounds suffix that the avatar timers use for their
    	// rounds count.
    	Services.GetInstance().RegisterLocalOverride("store/timer/boss_stack/rounds", bossStackAmount);
    	// The promo durations are registered with the cooldown suffix, like the avatar and boss
    	// timers.
    	Services.GetInstance().RegisterLocalOverride("store/timer/promo_bundle_blob/cooldown", blobBossPromoDuration);
    	Services.GetInstance().RegisterLocalOverride("store/timer/promo_bundle_small/cooldown", bundleSmallPromoDuration);
    	Services.GetInstance().RegisterLocalOverride("store/timer/promo_bundle_big/cooldown", bundleBigPromoDuration);

    	// Rent times share the store/timer/awake_* ids with the cooldowns above, with the suffix
    	// rent_time.
    	Services.GetInstance().RegisterLocalOverride("store/timer/awake_bomber/rent_time", rentTimeBomber);
    	Services.GetInstance().RegisterLocalOverride("store/timer/awake_shotgun/rent_time", rentTimeShotgun);
    	Services.GetInstance().RegisterLocalOverride("store/timer/awake_flame/rent_time", rentTimeFlame);
    	Services.GetInstance().RegisterLocalOverride("store/timer/awake_gunner/rent_time", rentTimeGunner);
    	Services.GetInstance().RegisterLocalOverride("store/timer/awake_bubbler/rent_time", rentTimeBubbler);

    	Services.GetInstance().RegisterLocalOverride("store/timer/awake_base/rounds", roundsBase);
    	Services.GetInstance().RegisterLocalOverride("store/timer/awake_bomber/rounds", roundsBomber);
    	Services.GetInstance().RegisterLocalOverride("store/timer/awake_shotgun/rounds", roundsShotgun);
    	Services.GetInstance().RegisterLocalOverride("store/timer/awake_flame/rounds", roundsFlame);
    	Services.GetInstance().RegisterLocalOverride("store/timer/awake_gunner/rounds", roundsGunner);
    	Services.GetInstance().RegisterLocalOverride("store/timer/awake_bubbler/rounds", roundsBubbler);

        // The five forced-unlock flags are passed as bool values; base has no force_active key.
        Services.GetInstance().RegisterLocalOverride("store/force_active/avatar_bomber", haveAvatarBomber);
        Services.GetInstance().RegisterLocalOverride("store/force_active/avatar_shotgun", haveAvatarShotgun);
        Services.GetInstance().RegisterLocalOverride("store/force_active/avatar_flame", haveAvatarFlame);
        Services.GetInstance().RegisterLocalOverride("store/force_active/avatar_gunner", haveAvatarGunner);
        Services.GetInstance().RegisterLocalOverride("store/force_active/avatar_bubbler", haveAvatarBubbler);

        // The global ad interval and the interstitial flag sit directly under adnetwork/, outside
        // the placement/ subtree.
        Services.GetInstance().RegisterLocalOverride("adnetwork/min_ad_interval", adMinInterval);
        // The bool field defaults to false.
        Services.GetInstance().RegisterLocalOverride("adnetwork/disable_interstitial", adsDisableInterstitial);

        // Each placement registers four values: skip_count_min, skip_count_max, min_time and
        // max_time.
        Services.GetInstance().RegisterLocalOverride("adnetwork/placement/intermission/skip_count_min", adIntermissionSkipMin);
        Services.GetInstance().RegisterLocalOverride("adnetwork/placement/intermission/skip_count_max", adIntermissionSkipMax);
        Services.GetInstance().RegisterLocalOverride("adnetwork/placement/intermission/min_time", adIntermissionTimeMin);
        Services.GetInstance().RegisterLocalOverride("adnetwork/placement/intermission/max_time", adIntermissionTimeMax);

        // With no initializers all four gameover values register as 0 unless set elsewhere.
        Services.GetInstance().RegisterLocalOverride("adnetwork/placement/gameover/skip_count_min", adGameOverSkipMin);
        Services.GetInstance().RegisterLocalOverride("adnetwork/placement/gameover/skip_count_max", adGameOverSkipMax);
        Services.GetInstance().RegisterLocalOverride("adnetwork/placement/gameover/min_time", adGameOverTimeMin);
        Services.GetInstance().RegisterLocalOverride("adnetwork/placement/gameover/max_time", adGameOverTimeMax);

        // The death placement uses the same four suffixes; its fields all start at 999999999.
        Services.GetInstance().RegisterLocalOverride("adnetwork/placement/death/skip_count_min", adDeathSkipMin);
        Services.GetInstance().RegisterLocalOverride("adnetwork/placement/death/skip_count_max", adDeathSkipMax);
        Services.GetInstance().RegisterLocalOverride("adnetwork/placement/death/min_time", adDeathTimeMin);
        Services.GetInstance().RegisterLocalOverride("adnetwork/placement/death/max_time", adDeathTimeMax);

        // The start placement fields also register as 0 unless set elsewhere.
        Services.GetInstance().RegisterLocalOverride("adnetwork/placement/start/skip_count_min", adStartSkipMin);
        Services.GetInstance().RegisterLocalOverride("adnetwork/placement/start/skip_count_max", adStartSkipMax);
        Services.GetInstance().RegisterLocalOverride("adnetwork/placement/start/min_time", adStartTimeMin);
        Services.GetInstance().RegisterLocalOverride("adnetwork/placement/start/max_time", adStartTimeMax);

        // Skip-mission costs are registered as pay_count on the ingame.skip_mission_* products.
        Services.GetInstance().RegisterLocalOverride("store/product/ingame.skip_mission_easy/pay_count", skipMissionCostEasy);
        Services.GetInstance().RegisterLocalOverride("store/product/ingame.skip_mission_medium/pay_count", skipMissionCostMedium);
        Services.GetInstance().RegisterLocalOverride("store/product/ingame.skip_mission_hard/pay_count", skipMissionCostHard);

        // Mission rewards are registered under count, the same suffix the gem and coin packs use
        // for amounts given.
        Services.GetInstance().RegisterLocalOverride("store/product/ingame.mission_easy_reward/count", rewardMissionEasy);
        Services.GetInstance().RegisterLocalOverride("store/product/ingame.mission_medium_reward/count", rewardMissionMedium);
        Services.GetInstance().RegisterLocalOverride("store/product/ingame.mission_hard_reward/count", rewardMissionHard);

        // The world selector cost goes to pay_count on ingame.world_selector.
        Services.GetInstance().RegisterLocalOverride("store/product/ingame.world_selector/pay_count", worldSelectorFeature);

        // This second boss_stack product key uses the suffix base_factor and takes the double
        // field.
        Services.GetInstance().RegisterLocalOverride("store/product/timer.boss_stack/base_factor", priceFactorBossTimer);

        // The five avatar_slot_1_* keys all take unlockCost1FloydSlot, so they always register the
        // same price; slots 2 to 5 each have their own field.
        Services.GetInstance().RegisterLocalOverride("store/product/floyds.inapp.avatar_slot_1_1/price", unlockCost1FloydSlot);
        Services.GetInstance().RegisterLocalOverride("store/product/floyds.inapp.avatar_slot_1_2/price", unlockCost1FloydSlot);
        Services.GetInstance().RegisterLocalOverride("store/product/floyds.inapp.avatar_slot_1_3/price", unlockCost1FloydSlot);
        Services.GetInstance().RegisterLocalOverride("store/product/floyds.inapp.avatar_slot_1_4/price", unlockCost1FloydSlot);
        Services.GetInstance().RegisterLocalOverride("store/product/floyds.inapp.avatar_slot_1_5/price", unlockCost1FloydSlot);
        // Only slot ids ending in _1 are registered for levels 2 to 5.
        Services.GetInstance().RegisterLocalOverride("store/product/floyds.inapp.avatar_slot_2_1/price", unlockCost2FloydSlot);
        Services.GetInstance().RegisterLocalOverride("store/product/floyds.inapp.avatar_slot_3_1/price", unlockCost3FloydSlot);
        Services.GetInstance().RegisterLocalOverride("store/product/floyds.inapp.avatar_slot_4_1/price", unlockCost4FloydSlot);
        Services.GetInstance().RegisterLocalOverride("store/product/floyds.inapp.avatar_slot_5_1/price", unlockCost5FloydSlot);

        // Registered under the price suffix on floyds.inapp.open_pack_reward2.
        Services.GetInstance().RegisterLocalOverride("store/product/floyds.inapp.open_pack_reward2/price", unlockCostFreePack);

        // The two boosts are registered as pay_count on ingame.double_coins and
        // ingame.double_time.
        Services.GetInstance().RegisterLocalOverride("store/product/ingame.double_coins/pay_count", doubleCoinsBoost);
        Services.GetInstance().RegisterLocalOverride("store/product/ingame.double_time/pay_count", doubleTimeBoost);

        // Registered as price, the suffix used by the floyds.inapp products with double fields.
        Services.GetInstance().RegisterLocalOverride("store/product/floyds.inapp.disable_timers/price", disableTimersFeature);

    	// This commit comes after every registration above; a new override added below this line
    	// would come after the commit in each pass.
    	Services.GetInstance().CommitLocalOverrides();
    }
}
