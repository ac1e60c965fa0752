/*
 * Promotion asset tied to a set of boss sticker groups, relevant only while at least one of them
 * is not completed. Activation also requires the base checks, a remaining timer round and no
 * previous purchase. Activating consumes a round and raises the promo-activated event.
 */
using TaldeDex;
using UnityEngine;

[CreateAssetMenu(fileName = "NewBossPromotion",
                 menuName = "Promotion/NewBossPromotion")]
public class NewBossPromotion : Promotion
{
    /// <summary>
    /// Both availability methods read this array. If it is empty, both of them return false,
    /// because no boss counts as incomplete.
    /// </summary>
    public StickerGroup[] bosses;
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

        foreach (StickerGroup boss in bosses)
        {
            if (!boss.IsCompleted())
            {
                return true;
            }
        }

        return false;
    }

    public override bool CanBeActivated()
    {
        if (!base.CanBeActivated())
        {
            return false;
        }

        // Unlike CanStillBeActive, this loop does not stop at the first incomplete boss. The flag
        // only needs one boss to set it.
        bool bossNotComplete = false;
        foreach (StickerGroup boss in bosses)
        {
            if (!boss.IsCompleted())
            {
                bossNotComplete = true;
            }
        }

        return timer.HaveRounds() && !Singleton<PromotionsManager>.GetInstance().WasPromotionBought(this) &&
               bossNotComplete;
    }

    public override void ActivatePromotion()
    {
        timer.ConsumeRound();
        EventDispatcher.PromoActivated(this);
    }
}
