/*
 * Promotion asset that can start while its Floyd packs fit within the locked Floyd count, timer
 * rounds remain and it was not bought. It stays active while the packs fit, and starting it uses
 * up a round and raises PromoActivated.
 */
using UnityEngine;
using TaldeDex;

[CreateAssetMenu(fileName = "BundleBPromotion", menuName = "Promotion/BundleBPromotion")]
public class BundleBPromotion : Promotion
{
	[GameDesignParam("STORE", "", Help = "Priority of promotion")]
	public int priority = -1;

	[SerializeField] Promotion blobPromotion;

	public override int GetPriority()
	{
		return priority;
	}

	public override bool CanStillBeActive()
	{
		return (this.GetBundleContent().floydPacksAmount <= StickerManager.GetInstance().LockedFloydCount());
	}

	public override bool CanBeActivated()
	{
		if (this.GetBundleContent().floydPacksAmount > StickerManager.GetInstance().LockedFloydCount())
		{
			return false;
		}
		return timer.HaveRounds() && !PromotionsManager.GetInstance().WasPromotionBought(this);
	}

	public override void ActivatePromotion()
	{
		timer.ConsumeRound();
		EventDispatcher.PromoActivated(this);
	}
};
