using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using TaldeDex;

/// <summary>
/// Buys the unlock for the currently selected floyd and opens its sticker pack on success.
/// </summary>
public class BuyButton : MonoBehaviour {
    
    //Fields
    private static int PURCHASE_HASH = Animator.StringToHash("Purchase");
    /// <summary>
    /// The selected floyd's id is inserted into this SKU format.
    /// </summary>
    private string sku_format = "floyds.inapp.unlock_floyd_{0}";


    private string finalSku;
    [SerializeField]
    private Text prizeLabel;
    private UIWidgetMaker widgetMaker;
    private FloydBtnsMng btnMng;
    private string dialogText;
    private string transactionSku;
    private Animator _animator;

	//Properties
	public Animator animator {
		get {
			if (_animator == null) {
				_animator = GetComponent<Animator> ();
			}
			return _animator;
		}
	}
	
    //Methods
    
    private void Awake() {
        btnMng = GetComponentInParent<FloydBtnsMng>();
        widgetMaker = GetComponentInParent<UIWidgetMaker>();
    }
    /// <summary>
    /// Updates price text everytime the panel appears on screen.
    /// </summary>
    private void OnEnable() {
        // With nothing selected the price label keeps its previous text.
        if (Singleton<FloydSelector>.GetInstance().currentSelected != null) {
            finalSku = string.Format(sku_format, Singleton<FloydSelector>.GetInstance().currentSelected.id);
            prizeLabel.text = btnMng.store.GetProductListing(finalSku).displayPrice;
        }
    }
	/// <summary>
	/// Starts the buying process.
	/// </summary>
	public void PressButton() {
        // The SKU is built again on press, because the selection may have changed since OnEnable.
        finalSku = string.Format(sku_format, Singleton<FloydSelector>.GetInstance().currentSelected.id);

        // Handlers are subscribed before the purchase starts, so a result reported at once is
        // still received.
        PrepareTransaction(finalSku);
        btnMng.store.StartPurchase(finalSku);

		// GA
		Services.GetInstance().GetAnalytics().SendEvent("FloydPurchase", "FloydPurchase", "FloydPurchase:" + Singleton<FloydSelector>.GetInstance().currentSelected.floyd, (long)(btnMng.store.GetProductListing(finalSku).price *100));
    }

	/// <summary>
	/// Opens the shop screen when the dialog is accepted.
	/// </summary>
	private void DialogCallback(DialogController.ExitState state, string inputString) {
		switch (state) {
		case DialogController.ExitState.AcceptExit:
            widgetMaker.MakeShopScreen(1);
        break;
        }
    }
    /// <summary>
    /// Listens to the purchase events, creates a waiting screen while the buy procedure
    /// is being completed and locks the selection timer.
    /// </summary>
    private void PrepareTransaction(string sku)
    {
        // Results for other SKUs are ignored by Success and Fail when they compare against this
        // stored SKU.
        transactionSku = sku;
        PlatformServices.OnPurchaseSuccess += Success;
        PlatformServices.OnPurchaseFailed += Fail; 
        widgetMaker.MakeWaitingScreen(false);
          // The selection timer stays locked until FinishTransaction unlocks it.
          if (Singleton<FloydSelector>.GetInstance() != null)
            Singleton<FloydSelector>.GetInstance().selectionTimer.LockTimer();
    }
    /// <summary>
    /// Destroys the waiting screen and the event listeners and unlocks the selection timer.
    /// </summary>
    private void FinishTransaction()
    {
        PlatformServices.OnPurchaseSuccess -= Success;
        PlatformServices.OnPurchaseFailed -= Fail;
        widgetMaker.DestroyWaitingScreen();

        if (Singleton<FloydSelector>.GetInstance() != null)
            Singleton<FloydSelector>.GetInstance().selectionTimer.UnlockTimer();
    }
    /// <summary>
    /// In case of the buying procedure having succeded the player is awarded with 
	/// the sticker pack of the selected floyd, which is then shown opened on screen.
    /// </summary>
    private void Success(string sku)
    {
        // Purchase events are global; a result for a different product must not close this
        // transaction.
        if (!sku.Equals(transactionSku))
            return;

        animator.SetTrigger(PURCHASE_HASH);
        FinishTransaction();
    
		FloydSelector selector = Singleton<FloydSelector>.GetInstance();
		FloydSelection currentSelection = selector.currentSelected;
		// Pack goodies are granted before the opening screen is shown, so the reward does not
		// depend on the player watching it.
		StickerPack pack = Singleton<StickerManager>.GetInstance().GetSpecificFloydPack(currentSelection.sticker, "purchase");


		Singleton<StickerManager>.GetInstance().GetStickerPackGoodies(pack, true);
		Singleton<UIWidgetMaker> .GetInstance ().MakeOpenPacksScreen (new StickerPack[]{pack}, false, true, OpenedPackCallback);

    }
    private void OpenedPackCallback(){
		FloydSelector selector = Singleton<FloydSelector>.GetInstance();
		// When continuing, the floyd is unlocked here; otherwise the album scene is loaded.
		if(selector.onContinue) {
			Singleton<StickerManager>.GetInstance().UnlockNewFloyd(btnMng.currentSelection.sticker as FloydSticker);
			Singleton<FloydSelector>.GetInstance().UnlockFloydBubble();
		}
		else
		{
			// GA
			Services.GetInstance().GetAnalytics().SendEvent("Album", "AlbumAfterPurchasingFloyd", "AlbumAfterPurchasingFloyd", 0);
			Loading.LoadScene("album");
		}
			
    }
    /// <summary>
    /// Ends the transaction when the buying procedure failed.
    /// </summary>
    private void Fail(string sku)
    {
        if (!sku.Equals(transactionSku))
            return;
        FinishTransaction();
    }
}
