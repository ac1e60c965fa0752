/*
 * Promotion asset that can start while the bundle's Floyd packs fit within the locked Floyd count
 * and at least one listed sticker is still unpasted. Starting it also needs timer rounds left and
 * a sticker pasted after the tutorial. Starting it uses up a round and raises PromoActivated.
 */
using UnityEngine;
using TaldeDex;

[CreateAssetMenu(fileName = "BlobPromotion", menuName = "Promotion/BlobPromotion")]
public class BlobPromotion : Promotion
{
	[GameDesignParam("STORE", "", Help = "Priority of promotion")]
	public int priority = -1;

	[SerializeField] Sticker[] haveStickers;

	public override int GetPriority()
	{
		return priority;
	}

	public override bool CanBeActivated()
	{
		// Starts true and is ANDed per sticker, so it stays true only if every listed sticker is
		// pasted; an empty list leaves it true, which blocks the promotion.
		bool alreadypasted = true;
		if (this.GetBundleContent().floydPacksAmount > StickerManager.GetInstance().LockedFloydCount())
        {
			return false;
        }

		for (int i = 0; i < haveStickers.Length; i++)
		{
			alreadypasted &= StickerManager.GetInstance().IsPasted(haveStickers[i]);

		}
        return timer.HaveRounds() && !alreadypasted && PromotionsManager.GetInstance().DidPasteStickerAfterTuto();
	}

    public override bool CanStillBeActive()
    {
		bool alreadypasted = true;
		if (this.GetBundleContent().floydPacksAmount > StickerManager.GetInstance().LockedFloydCount())
		{
			return false;
		}

		for (int i = 0; i < haveStickers.Length; i++)
		{
			alreadypasted &= StickerManager.GetInstance().IsPasted(haveStickers[i]);

		}
		return !alreadypasted;
	}

    public override void ActivatePromotion()
	{
		timer.ConsumeRound();
		EventDispatcher.PromoActivated(this);
	}
};
