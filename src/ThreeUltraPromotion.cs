/*
 * Promotion asset available while StickerManager still reports legendary stickers the player does
 * not own. Activation also requires the base checks, a remaining timer round and no earlier
 * purchase. Activating consumes one round and raises the promo-activated event.
 */
using TaldeDex;

using UnityEngine;

[CreateAssetMenu(fileName = "ThreeUltraPromotion",
                 menuName = "Promotion/ThreeUltraPromotion")]
public class ThreeUltraPromotion : Promotion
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

        // Here and in CanBeActivated the same arguments are passed, LEGENDARY and false, so both
        // checks query the same list.
        return Singleton<StickerManager>.GetInstance().GetNotOwnedStickersOfTypeList(Sticker.Type.LEGENDARY, false).Count > 0;
    }

    public override bool CanBeActivated()
    {
        if (!base.CanBeActivated())
        {
            return false;
        }

        var legendaryStickers = Singleton<StickerManager>.GetInstance().GetNotOwnedStickersOfTypeList(Sticker.Type.LEGENDARY, false);

        if (legendaryStickers.Count <= 0)
        {
            return false;
        }

        // Both values are computed before they are combined, so WasPromotionBought is called even
        // when no rounds remain. The other promotions instead skip it through short-circuit
        // evaluation.
        var haveRounds = timer.HaveRounds();
        var wasPromotionBought = Singleton<PromotionsManager>.GetInstance().WasPromotionBought(this);

        return haveRounds && !wasPromotionBought;
    }

    public override void ActivatePromotion()
    {
        timer.ConsumeRound();
        EventDispatcher.PromoActivated(this);
    }
}
