/*
 * Shows a paid extra-time button while the death timer is critical and runs its purchase. Static
 * EventDispatcher events drive visibility: Awake subscribes Appear and Dissapear, OnDestroy
 * removes them, and btnEnabled keeps the Enter and Exit triggers from firing twice in a row. Buy
 * hands the sku to a BuyProductHandler, whose Success and Fail callbacks both end in
 * FinishTransaction, which removes the waiting screen and restarts time.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using TaldeDex;
using UnityEngine.UI;

public class BuyExtraTime : MonoBehaviour {

	public Text priceInPlutonium;
	private Animator anim;
	/// <summary>
	/// True between an Enter and an Exit trigger; Buy does nothing while it is false.
	/// </summary>
	private bool btnEnabled = false;
	private const string sku = "ingame.buytimer";
	public GameObject extraTimePrefab;
	private BuyProductHandler productBuyer;

	private void Awake () {

		anim = GetComponent<Animator> (); 
		EventDispatcher.onDeathTimerCritical += Appear;
		EventDispatcher.onNoMoreDeathTimerCritical += Dissapear;
		EventDispatcher.onEndBallKilled += Dissapear;
		EventDispatcher.onPlayerStartsFalling += Dissapear;
		EventDispatcher.onLevelGenerated += RestartCounters;
	}

	/// <summary>
	/// Runs on each onLevelGenerated, so the sku's price factor is set back to 1 for every new
	/// level; the int argument is ignored.
	/// </summary>
	void RestartCounters (int i) {
		// Reset the product's price every level
		Services.GetInstance ().GetStore ().ResetProductPriceFactor (sku, 1);
	}

	private void Appear (int remainingTime) {
		// If it's currently visible it doesn't need to be appeared.
		if (btnEnabled)
			return;

		// Actualize price only when button appears
		priceInPlutonium.text = Services.GetInstance ().GetStore ().GetProductListing (sku).displayPrice;

		// The label is refreshed on every call while hidden, but the button enters only when the
		// time equals DeathTimer.CRITICAL_TIME exactly and the level is not a tutorial.
		if (remainingTime == DeathTimer.CRITICAL_TIME && !Singleton<LevelInfo>.GetInstance ().InTutorial ()) {
			anim.SetTrigger ("Enter");
			btnEnabled = true;
		}
	}
	private void Dissapear () {
		// If it's currently invible it doesn't need to dissapear.
		if (!btnEnabled)
			return;

		anim.SetTrigger ("Exit");
		btnEnabled = false;
	}

	/// <summary>
	/// Ok from the buy-gems dialog completes the purchase and hides the button; any other exit only
	/// restarts the time that Buy stopped.
	/// </summary>
	void AutoBuyPlutoniumCallback (DialogController.ExitState state, string inputString) {
		if (state == DialogController.ExitState.Ok) {
			productBuyer.Buy ();
			Dissapear ();
		} else
			Singleton<TimeScaleHandler>.GetInstance ().StartTime ();
	}

	IEnumerator ResumeTimer () {
		// An unscaled wait, so the one-second delay still passes while time is stopped.
		yield return new WaitForSecondsRealtime (1f);
		Singleton<TimeScaleHandler>.GetInstance ().StartTime ();
	}

	public void Buy () {
		if (btnEnabled) {
			IStore store = Services.GetInstance().GetStore ();
			ProductListing plutoniumPackElem = store.GetProductListing (sku);
			// The handler is kept in a field because the dialog callback and Success use it later.
			productBuyer = new BuyProductHandler (sku, Success, Fail);
			productBuyer.SetCurrencyExchangeAnimation (gameObject.transform.position, transform.parent.position);

			// GA
			Services.GetInstance().GetAnalytics().SendEvent("LiquidTime", "LiquidTimePopupClick", "LiquidTimePopupClick:5", productBuyer.gemsGainCount);

			// When a currency exchange is needed, time is paused while the dialog is open.
			if (productBuyer.currencyExchangeRequired) {
				// Time stays stopped until AutoBuyPlutoniumCallback gets the dialog's answer.
				Singleton<TimeScaleHandler>.GetInstance ().StopTime ();
				Singleton<UIWidgetMaker>.GetInstance ().MakeBuyGemsDialog (AutoBuyPlutoniumCallback, productBuyer.gemsGainCount, productBuyer.monyDisplayPrice);
			} else {
				productBuyer.Buy ();
				Dissapear ();
			}
		}
	}

	private void PrepareTransaction(string sku) {
		PlatformServices.OnPurchaseSuccess += Success;
		PlatformServices.OnPurchaseFailed += Fail;
		Singleton<TimeScaleHandler>.GetInstance ().StopTime ();
		Singleton<UIWidgetMaker>.GetInstance ().MakeWaitingScreen (false);
	}

	private void Success(string sku) {
		FinishTransaction ();
		// The extra-time object spawns at the input-controlled avatar's position.
		Instantiate (extraTimePrefab, Avatar.GetInputControlledAvatar ().transform.position, Quaternion.identity);

		// GA
		Services.GetInstance().GetAnalytics().SendEvent("LiquidTime", "LiquidTimePurchased", "LiquidTimePurchased:5", productBuyer.gemsGainCount);
	}

	private void Fail(string sku) {
		FinishTransaction ();
	}

	private void FinishTransaction() {
		EventDispatcher.CurrencySpent ();
		PlatformServices.OnPurchaseSuccess -= Success;
		PlatformServices.OnPurchaseFailed -= Fail;
		Singleton<UIWidgetMaker>.GetInstance ().DestroyWaitingScreen ();
		// Time comes back one realtime second later through ResumeTimer, not at once.
		StartCoroutine (ResumeTimer ());
	}

	/// <summary>
	/// Without this, the static events would keep calling into the destroyed component.
	/// </summary>
	private void OnDestroy () {
		EventDispatcher.onDeathTimerCritical -= Appear;
		EventDispatcher.onNoMoreDeathTimerCritical -= Dissapear;
		EventDispatcher.onEndBallKilled -= Dissapear;
		EventDispatcher.onPlayerStartsFalling -= Dissapear;
		EventDispatcher.onLevelGenerated -= RestartCounters;
	}
}
