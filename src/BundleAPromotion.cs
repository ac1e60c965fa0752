/*
 * Promotion asset that can start while its Floyd packs fit within the locked Floyd count, timer
 * rounds remain, and neither it nor the bundleB promotion was bought. It stays active only while
 * the Floyd packs still fit. Starting it uses up a round and raises PromoActivated.
 */
using UnityEngine;
using TaldeDex;

[CreateAssetMenu(fileName="BundleAPromotion", menuName = "Promotion/BundleAPromotion")]
public class BundleAPromotion : Promotion
{
	[GameDesignParam("STORE", "", Help = "Priority of promotion")]
	public int priority = -1;

	[SerializeField] Promotion blobPromotion;
	[SerializeField] Promotion bundleBPromotion;

	public override int GetPriority()
	{
		return priority;
	}

	public override bool CanStillBeActive()
	{
		// E.g. 3 Floyd packs with 2 locked Floyds ends the promotion.
		return (this.GetBundleContent().floydPacksAmount <= StickerManager.GetInstance().LockedFloydCount());
	}

	public override bool CanBeActivated()
	{
		if (this.GetBundleContent().floydPacksAmount > StickerManager.GetInstance().LockedFloydCount())
		{
			return false;
		}

		return timer.HaveRounds() 
			&& !PromotionsManager.GetInstance().WasPromotionBought(bundleBPromotion)
			&& !PromotionsManager.GetInstance().WasPromotionBought(this);
	}

	public override void ActivatePromotion()
	{
		timer.ConsumeRound();
		EventDispatcher.PromoActivated(this);
	}
};
