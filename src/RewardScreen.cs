/*
 * Shows the daily reward screen. Start fills one slot per reward product with an icon and amount,
 * then opens either on a message or, when showTimer is set, on the round-robin view with a
 * countdown to the next reward. Round-robin clicks redeem the reward through DailyReward. Currency
 * rewards refresh the coin and gem bags and open the game-over screen. Pack rewards add random
 * common stickers to the store inventory and wait for the back button. A BackButtonController is
 * given the handler of the current view.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using TaldeDex;
using System;

public class RewardScreen : MonoBehaviour {

	[SerializeField]
	GameObject rootWindow;
	[SerializeField]
	GameObject message;
	[SerializeField]
	GameObject roundRobin;
	[SerializeField]
	Text timer;
	[SerializeField]
	Text timerTitle;
	[SerializeField]
	MoveFromTo selection;
	[SerializeField]
	GameObject backButton;
	[SerializeField]
	Slot[] slots;
	[SerializeField]
	Sprite coinIcon;
	[SerializeField]
	Sprite gemIcon;
	[SerializeField]
	Sprite boosterIcon;
	[SerializeField]
	float packDelay;

	const string timerZero = "";
	const string ZERO_TIME_MSG = "ZERO_TIME_MSG";
	const string MORE_TIME_MSG = "MORE_TIME_MSG";

	/// <summary>
	/// Static, so the strings localized in Awake are shared by every instance.
	/// </summary>
	static string zeroTimeMsg = string.Empty;
	static string moreTimeMsg = string.Empty;

	UIWidgetMaker widgetMaker;

	IStore store;

	int currentReward;
	ProductListing currentProduct;
	bool done = false;
	BackButtonController backControl = new BackButtonController ();

	[HideInInspector]
	public bool showTimer;

	/// <summary>
	/// The span read on the previous Update. The timer text shows this one-frame-old value, and
	/// only when the span has changed.
	/// </summary>
	TimeSpan lastTimeSpan = new TimeSpan(0);

	[Serializable]
	struct Slot
	{
		public Image icon;
		public Text amount;
	}

	void Awake ()
	{
		II18NSupport localizator = Services.GetInstance ().GetI18NSupport ();
		zeroTimeMsg = localizator.LocalizeString (ZERO_TIME_MSG);
		moreTimeMsg = localizator.LocalizeString (MORE_TIME_MSG);
	}

	// Use this for initialization
	void Start () {
		widgetMaker = Singleton<UIWidgetMaker>.GetInstance ();
		store = Services.GetInstance ().GetStore ();
		currentReward = Singleton<DailyReward>.GetInstance ().GetCurrentRewardIndex ();
		selection.enabled = false;
		done = false;
		ProductListing[] products = Singleton<DailyReward>.GetInstance ().GetRewards ();
		for (int i = 0; i < products.Length; i++) {
			// Gain type picks the coin or gem icon. Any other type keeps the slot's existing
			// sprite.
			switch(products[i].gainType)
			{
			case "coins":
				slots[i].icon.sprite = coinIcon;
				break;
			case "gems":
				slots[i].icon.sprite = gemIcon;
				break;
			}

			slots[i].amount.text = products[i].gainCount.ToString();
			// A positive pack count overrides both the icon and the amount, showing the booster
			// icon and the number of packs.
			if(products[i].inventoryPacks > 0)
			{
				slots[i].icon.sprite = boosterIcon;
				slots[i].amount.text = products[i].inventoryPacks.ToString();
			}
		}
		// The current reward index also picks which product OnRoundRobinClick pays out.
		currentProduct = products [Singleton<DailyReward>.GetInstance ().GetCurrentRewardIndex ()];

		if (showTimer) {
			backControl.Setup(OnRoundRobinClick);
			ShowRoundRobinWithTimer ();
		} else {
			backControl.Setup(OnMessageClick);
			message.SetActive (true);
		}
	}

	/// <summary>
	/// Restores the windows to their starting visibility, re-enables the component and clears the
	/// back-button handler.
	/// </summary>
	void OnDestroy() {
		message.SetActive (false);
		roundRobin.SetActive (false);
		rootWindow.SetActive (true);
		timer.gameObject.SetActive (false);
		timerTitle.gameObject.SetActive (false);
		backControl.Clear ();
		this.enabled = true;
	}

	void ShowRoundRobinWithTimer() {
		// From and to are both the current reward slot.
		selection.from = (slots[currentReward].amount.transform.parent as RectTransform).anchoredPosition;
		selection.to = (slots[currentReward].amount.transform.parent as RectTransform).anchoredPosition;
		selection.enabled = true;

		lastTimeSpan = new TimeSpan (0);

		timer.gameObject.SetActive (true);
		timerTitle.gameObject.SetActive (true);
		// Called directly so the timer text is filled before the round robin appears.
		Update ();
		roundRobin.SetActive (true);
	}

	void Update() {
		if (showTimer) {
			TimeSpan span = Singleton<DailyReward>.GetInstance().GetTimer ();

			// Shows H:MM:SS, e.g. 1 h 5 min 9 s gives 1:05:09. TimeSpan.Hours excludes whole days.
			if(!Singleton<DailyReward>.GetInstance().rewardAvailable && (span.Ticks != lastTimeSpan.Ticks)) {
				timerTitle.text = moreTimeMsg;
				timer.text = string.Format("{0}:{1,2:D2}:{2,2:D2}", lastTimeSpan.Hours, lastTimeSpan.Minutes, lastTimeSpan.Seconds);
			} else if (Singleton<DailyReward>.GetInstance().rewardAvailable) {
				// Once a reward is available, disables this component so Update stops, and shows
				// the zero-time title with an empty timer.
				this.enabled = false;
				timerTitle.text = zeroTimeMsg;
				timer.text = string.Empty;
			}
			lastTimeSpan = span;
		}
	}

	public void OnMessageClick() {
		// Clamped at slot 0. With currentReward 3 the marker moves from slot 2 to slot 3. With 0
		// it stays at slot 0.
		int prevReward = (currentReward == 0)? 0: currentReward - 1;
		selection.from = (slots[prevReward].amount.transform.parent as RectTransform).anchoredPosition;
		selection.to = (slots[currentReward].amount.transform.parent as RectTransform).anchoredPosition;
		selection.enabled = true;

		message.SetActive (false);
		backControl.Replace(OnRoundRobinClick);
		roundRobin.SetActive (true);
	}

	public void OnRoundRobinClick()
	{
		roundRobin.SetActive (false);

		// In timer mode the click only closes the screen, with no redemption.
		if(showTimer) {
			showTimer = false;
			Pool.Destroy(gameObject);
			return;
		}

		Singleton<DailyReward>.GetInstance ().GainReward ();

		// Zero packs means a currency reward. The bags re-read their totals from the store, and
		// the game-over screen replaces this one.
		if (currentProduct.inventoryPacks == 0) {
			CoinBag.CurrentCoinBag.UpdateCoinsFromStore ();
			GemBag.CurrentGemBag.UpdateGemsFromStore ();
			widgetMaker.MakeGameoverScreen ();
			Pool.Destroy(gameObject);
			return;
		}

		rootWindow.SetActive (false);

		// Draws inventoryPacks times inventoryCount common stickers, e.g. 2 and 3 give 6. Each is
		// added to the inventory once, so duplicates add up.
		Sticker[] resultStickers = Singleton<StickerManager>.GetInstance().GetRandomStickers(currentProduct.inventoryPacks * currentProduct.inventoryCount, Sticker.Type.COMMON);

		foreach(Sticker sticker in resultStickers) {
			store.AddInventory(sticker.ToString(), 1);
		}

		backButton.SetActive (true);
	}

    public void OnBackButtonClick() {
		// Makes the back button act once. Later clicks are ignored.
		if (done) {
			return;
		}
		done = true;
		StartCoroutine (Restart (0f));
	}

	IEnumerator Restart(float delay)
	{
		// Even with zero delay, the screen change happens on a later frame.
		yield return new WaitForSeconds (delay);
		backButton.SetActive (false);
		widgetMaker.MakeGameoverScreen ();
		Pool.Destroy(gameObject);
	}
}
