/*
 * Sets up a store button for one booster pack. Awake turns the configured id into a store SKU and
 * shows that listing's display price. It also picks the coin or gem icon from the listing's
 * currency. HighlightPack opens the buy-packs screen for that SKU, model and pack type.
 */
using TaldeDex;
using UnityEngine;
using UnityEngine.UI;

public class BuyBoosterPackButton : MonoBehaviour
{
	[SerializeField]
	private GameObject modelPrefab;

	[SerializeField]
	private string skuId;

	[SerializeField]
	private Text price;

	[SerializeField]
	private Image currencyIcon;

	[SerializeField]
	private Sprite coin;

	[SerializeField]
	private Sprite gem;

	[SerializeField]
	private StickerPack.PackType packType;

	private IStore store;

	private string sku;

	private string currency;  

	private void Awake()
	{
		this.store = Services.GetInstance().GetStore();
		this.sku = StoreParams.GetSKU(this.skuId);
		ProductListing productListing = this.store.GetProductListing(this.sku);
		this.currency = productListing.currency;
		if (this.price != null)
		{
			this.price.text = productListing.displayPrice;
		}
		if (this.currencyIcon != null)
		{
			string text = this.currency;
			// "coins" shows the coin sprite and "gems" the gem sprite. Any other currency hides
			// the icon.
			if (text != "coins")
			{
				if (text != "gems")
				{
					this.currencyIcon.enabled = false;
				}
				else
				{
					this.currencyIcon.sprite = this.gem;
				}
			}
			else
			{
				this.currencyIcon.sprite = this.coin;
			}
		}
	}

	public void HighlightPack()
	{
		// The completion callback is empty, so nothing runs back in this button afterwards.
		Singleton<UIWidgetMaker>.GetInstance().MakeBuyPacksScreen(this.sku, this.modelPrefab, this.packType, delegate
		{
		});
	}

	public StickerPack.PackType GetPackType()
	{
		return this.packType;
	}
}
