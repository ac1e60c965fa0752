/*
 * Drives a store button that buys a one-time feature. Start checks whether FEATURE is already
 * active and uses that to set the button state, the price text and the animator. BuyFeature logs
 * an analytics event and starts the purchase, and the store's static success and failure events
 * end it. workingSku holds the SKU in flight, so only one purchase runs at a time. Subclasses
 * react to a completed purchase by overriding OnFeatureUnlocked.
 */
using UnityEngine;
using UnityEngine.UI;

public class BuyFeatureButton : MonoBehaviour 
{
	public string BUY_ERROR_MESSAGE;
	public string SKU;
	public string FEATURE;
	
	[SerializeField]
	private string analyticScreen;	
	[SerializeField]
	private string analyticAction;
	[SerializeField]
	private string analyticLabel;
	
	[SerializeField]
	private Button buyButton;
	[SerializeField]
	private Text priceLabel;
	[SerializeField]
	private float animatorOffset = 0.3f;
	
	private static int boughtHash = Animator.StringToHash("Bought");
	private static int buyHash = Animator.StringToHash("Buy");
	private static int offsetHash = Animator.StringToHash("Offset");
	
	private Animator animator;
	/// <summary>
	/// Empty means no purchase is pending; Buy sets it, and either purchase result clears it.
	/// </summary>
	private string workingSku = string.Empty;
	
	private void Start ()
	{
		bool isActive = TaldeDex.Services.GetInstance().GetStore().IsFeatureActive(FEATURE);
		buyButton.interactable = !isActive;
		
		if (!isActive)
		{
			TaldeDex.ProductListing bestProduct = TaldeDex.Services.GetInstance().GetStore().GetProductListing(this.SKU);
			priceLabel.text = bestProduct.displayPrice;
		}
		
		this.animator = this.GetComponent<Animator>();
		animator.SetFloat(offsetHash, this.animatorOffset);
		animator.SetBool(boughtHash, isActive);
	}
	
	public void BuyFeature()
	{
		TaldeDex.Services.GetInstance().GetAnalytics().SendEvent(this.analyticScreen, this.analyticAction, this.analyticLabel, 0L);
		Buy(this.SKU);
	}
		
	private void Buy(string sku)
	{
		// A second tap while a purchase is pending does nothing.
		if(!string.IsNullOrEmpty(workingSku))
		{
			return;
		}
		
		TaldeDex.IStore store = TaldeDex.Services.GetInstance().GetStore();
		if(store.CanPurchase(sku))
		{
			buyButton.interactable = false;
			workingSku = sku;
			// Handlers are attached before StartPurchase so that a result raised at once is still
			// caught.
			RegisterCallbacks();
			Singleton<UIWidgetMaker>.GetInstance().MakeWaitingScreen(false);
			store.StartPurchase(sku);
		}
	}
	
	private void OnPurchaseFailed(string sku)
	{
		// The platform events are shared by all listeners, so results for any SKU other than the
		// pending one are ignored.
		if(sku != workingSku)
		{
			return;
		}
		
		workingSku = string.Empty;
		DeregisterCallbacks();
		// A failure re-enables the button so the player can try again; success leaves it disabled.
		buyButton.interactable = true;
		Singleton<UIWidgetMaker>.GetInstance().DestroyWaitingScreen();
		
		string msg = TaldeDex.Services.GetInstance().GetI18NSupport().LocalizeString(this.BUY_ERROR_MESSAGE);
		Singleton<UIWidgetMaker>.GetInstance().MakeDialog(msg, null, false);
	}
	
	private void OnPurchaseSuccess(string sku)
	{
		if(sku != workingSku)
		{
			return;
		}
		
		workingSku = string.Empty;
		DeregisterCallbacks();
		
		Singleton<UIWidgetMaker>.GetInstance().DestroyWaitingScreen();
		animator.SetTrigger(buyHash);
		
		// Runs last, after the pending state is cleared and the bought animation is triggered.
		OnFeatureUnlocked();
	}
	
	/// <summary>
	/// Empty hook that subclasses override to apply the bought feature.
	/// </summary>
	virtual protected void OnFeatureUnlocked()
	{
	}
	
	private void RegisterCallbacks()
	{
		TaldeDex.PlatformServices.OnPurchaseFailed += OnPurchaseFailed;
		TaldeDex.PlatformServices.OnPurchaseSuccess += OnPurchaseSuccess;
	}
	
	private void DeregisterCallbacks()
	{
		TaldeDex.PlatformServices.OnPurchaseFailed -= OnPurchaseFailed;
		TaldeDex.PlatformServices.OnPurchaseSuccess -= OnPurchaseSuccess;
	}
	
	private void OnDestroy()
	{
		//unregister from the purchase events if the screen gets destroyed.
		DeregisterCallbacks();
	}
}
