/*
 * Special-offer button that shows the current promotion's name and a countdown, and hides itself
 * when the promotion ends or is bought. A static list of live buttons lets HidePromoButtons and
 * ShowPromoButtons fade all of them at once through their CanvasGroups. Event handlers can make a
 * button visible again with a new promotion. Clicking opens the promotion screen, or a localized
 * dialog when the store is unavailable.
 */
using System.Text;
using UnityEngine;
using UnityEngine.UI;
using TaldeDex;
using System.Collections.Generic;

public class SpecialOfferButton : MonoBehaviour {
	private const string cantReachStore = "CANTREACHSTORE";
	/// <summary>
	/// Instances join this list in Awake and leave it in OnDestroy; the static show/hide calls
	/// reach every instance in the list.
	/// </summary>
	private static List<SpecialOfferButton> specialOfferButtonsList = new List<SpecialOfferButton>();

	private const string TIMER_FORMAT = "{0:d2}:{1:d2}:{2:d2}";
	private IGameTimer timer;
	private IStore store;
	private StringBuilder sBuilder;
	private float lastTime = 0F;
	public Text countDownLabel;
	public Text promoName;
	private bool promoAvailable = false;
	private bool hidden = false;
	private CanvasGroup canvasGroup;
	
	/// <summary>
	/// Seconds left before the next label refresh; Update counts it down and resets it to
	/// updateFrequency.
	/// </summary>
	private float updateTimer = 1f;
	private float updateFrequency = 0.9f;
	
	private void Awake(){
		canvasGroup = GetComponent<CanvasGroup>();
		RegisterPromoButton(this);
	}
	
	private void Start(){
		sBuilder = new StringBuilder();
		Promotion currentPromo = Singleton<PromotionsManager>.GetInstance().GetCurrentPromotion();
		if(currentPromo != null){
			timer = currentPromo.GetTimer();
			promoName.text = currentPromo.name;
			promoAvailable = true;
		}

		UpdatePromoButton();

		// Setting the countdown to zero and calling Update directly fills the label at once
		// instead of after the first interval.
		updateTimer = 0F;
		Update();

		// The events are subscribed from Start to OnDestroy rather than on enable, so a
		// deactivated button still hears onPromoActivated and can turn itself back on.
		EventDispatcher.onPromoBought += OnPromoBought;
		EventDispatcher.onPromoActivated += UpdatePromo;
	}

	private void OnDestroy(){
		EventDispatcher.onPromoBought -= OnPromoBought;
		EventDispatcher.onPromoActivated -= UpdatePromo;
		UnregisterPromoButton(this);
	}

	private void Update(){
		if(timer != null){
			// Unscaled time keeps the countdown running while the game's time scale is paused.
			updateTimer -= Time.unscaledDeltaTime;
			if(updateTimer <= 0){
				updateTimer = updateFrequency;
				System.TimeSpan timeSpan = timer.RemainingTime();
				// Once the timer stops waiting, the promotion counts as over and the button
				// deactivates itself, which also stops further Update calls.
				if(timer.IsWaitting()){
					sBuilder.Remove(0, sBuilder.Length);
					Functions.AddTimeToStringBuilder(ref sBuilder, timeSpan.Hours, timeSpan.Minutes, timeSpan.Seconds);
					countDownLabel.text = sBuilder.ToString();
				}
				else{
					promoAvailable = false;
					UpdatePromoButton();
				}
			}
		}
	}
	
	private void UpdatePromoButton(){
		// Availability controls whether the object is active at all; hidden only makes it
		// transparent and non-clickable, so a hidden button keeps updating its countdown.
		gameObject.SetActive(promoAvailable);
		canvasGroup.alpha = hidden ? 0 : 1;
		canvasGroup.blocksRaycasts = !hidden;
	}
	
	public void ShowPromotion(){
		IStore store = Services.GetInstance().GetStore();
		if(!store.IsReady() || !store.HaveRealStoreProducts()){
			string transStr = Services.GetInstance().GetI18NSupport().LocalizeString(cantReachStore);
			Singleton<UIWidgetMaker>.GetInstance().MakeDialog(transStr, null, false);
		}
		else{
			Singleton<UIWidgetMaker>.GetInstance().MakePromotionScreen(Singleton<PromotionsManager>.GetInstance().GetCurrentPromotion(),PromotionScreen.Source.PromoButton, null);
		}
	}
	
	private void OnPromoBought(Promotion promo){
		promoAvailable = false;
		UpdatePromoButton();
	}
	
	/// <summary>
	/// Activation shows the button again and switches the countdown to the new promotion's timer.
	/// </summary>
	private void UpdatePromo(Promotion promo){
		promoAvailable = true;
		UpdatePromoButton();
		timer = promo.GetTimer();
		promoName.text = promo.name;
	}

	private void HideButton(){
		hidden = true;
		UpdatePromoButton();
	}

	private void ShowButton(){
		hidden = false;
		UpdatePromoButton();
	}

	/// <summary>
	/// The Contains check keeps a button from being listed twice.
	/// </summary>
	private static void RegisterPromoButton(SpecialOfferButton specialOfferButton){
		if(!specialOfferButtonsList.Contains(specialOfferButton)){
			specialOfferButtonsList.Add(specialOfferButton);
		}
	}

	private static void UnregisterPromoButton(SpecialOfferButton specialOfferButton){
		if(specialOfferButtonsList.Contains(specialOfferButton)){
			specialOfferButtonsList.Remove(specialOfferButton);
		}
	}

	public static void ShowPromoButtons(){
		foreach(SpecialOfferButton offerButton in specialOfferButtonsList){
			offerButton.ShowButton();
		}
	}

	public static void HidePromoButtons(){
		foreach(SpecialOfferButton offerButton in specialOfferButtonsList){
			offerButton.HideButton();
		}
	}
}
