/*
 * Promotion asset gated by the base checks and by the bundle's floyd pack amount not exceeding
 * StickerManager's locked floyd count. To activate, it also needs timer rounds left and must not
 * have been purchased before. Each activation consumes one round and fires the promo-activated
 * event.
 */
using TaldeDex;
using UnityEngine;

[CreateAssetMenu(fileName = "MillionCoinsPromotion",
                 menuName = "Promotion/MillionCoinsPromotion")]
public class MillionCoinsPromotion : Promotion
{
    [GameDesignParam("STORE", Help = "Priority of promotion")]
    public int priority = -1;

    public override int GetPriority()
    {
        return priority;
    }

    public override bool CanStillBeActive()
    {
        if (!base.CanStillBeActive())
        {
            return false;
        }

        return GetBundleContent().floydPacksAmount <= Singleton<StickerManager>.GetInstance().LockedFloydCount();
    }

    public override bool CanBeActivated()
    {
        if (!base.CanBeActivated())
        {
            return false;
        }

        // Rejecting early here means the timer and purchase lookups below are skipped whenever the
        // bundle holds more packs than there are locked floyds.
        if (GetBundleContent().floydPacksAmount > Singleton<StickerManager>.GetInstance().LockedFloydCount())
        {
            return false;
        }

        return timer.HaveRounds() && !Singleton<PromotionsManager>.GetInstance().WasPromotionBought(this);
    }

    public override void ActivatePromotion()
    {
        timer.ConsumeRound();
        EventDispatcher.PromoActivated(this);
    }
}
