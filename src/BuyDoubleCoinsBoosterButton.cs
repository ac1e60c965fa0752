/*
 * Buy button for the double-coins booster. While the booster is active, the button is disabled and
 * the animator shows the bought state; otherwise the button shows the store price, and a
 * successful purchase switches the booster on.
 */
using UnityEngine;
using UnityEngine.UI;

public class BuyDoubleCoinsBoosterButton : BuyBoosterButton
{
	public override void Initialize()
	{
		bool isActive = GamePlayBoosters.IsDoubleCoinsActive();
		
		buyBtn.interactable = !isActive;
		
		if (!isActive)
		{
			TaldeDex.ProductListing bestProduct = TaldeDex.Services.GetInstance().GetStore().GetProductListing(this.SKU);
			priceLabel.text = bestProduct.displayPrice;
		}
		
		this.animator = this.GetComponent<Animator>();
		animator.SetFloat(offsetHash, this.animatorOffset);
		animator.SetBool(boughtHash, isActive);
	}
	
	public override void OnPurchaseSuccess(string sku)
	{
		// The inherited purchase handling runs before the booster is activated.
		base.OnPurchaseSuccess(sku);
		
		Singleton<GamePlayBoosters>.GetInstance().ActivateDoubleCoins();
	}
}
