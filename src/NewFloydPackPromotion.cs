/*
 * Promotion asset offered while StickerManager still has at least one locked floyd. Activation
 * additionally requires the base checks, remaining timer rounds and no earlier purchase.
 * ActivatePromotion spends one round and dispatches the promo-activated event.
 */
using TaldeDex;
using UnityEngine;

[CreateAssetMenu(fileName = "NewFloydPackPromotion",
                 menuName = "Promotion/NewFloydPackPromotion")]
public class NewFloydPackPromotion : Promotion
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

        return Singleton<StickerManager>.GetInstance().LockedFloydCount() > 0;
    }

    public override bool CanBeActivated()
    {
        if (!base.CanBeActivated())
        {
            return false;
        }

        // A locked count of zero or below blocks activation, mirroring the greater-than-zero test
        // in CanStillBeActive.
        if (Singleton<StickerManager>.GetInstance().LockedFloydCount() <= 0)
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
