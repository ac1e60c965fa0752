/*
 * Runs the daily reward screen. It marks the slots already claimed, highlights the next one when
 * today's daily is available, and on claim consumes the daily and grants that entry's coins, gems,
 * XP and sticker pack. A persisted memento counts rewards given and wraps to zero after the last
 * rewards entry, so the cycle repeats. ShowScreen supplies the closing callback and wires the back
 * button to the claim. The callback runs on destroy, unless a pack was opened; in that case it
 * goes to the pack-opening screen.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TaldeDex;
using System;
using UnityEngine.EventSystems;

public class DailyGiftController : MonoBehaviour {

	private const string GIFT_ID = "gift";
	private const int SAVE_VERSION = 1;
	public static string SAVE_KEY = "DAILYREWARD";

	[System.Serializable]
	public class Memento {
		public ProtectedInt rewardsGiven = 0;
	}

	public Memento memento;

	/// <summary>
	/// Saved data with a different version is discarded and a fresh memento is registered,
	/// restarting at the first reward.
	/// </summary>
	void InitializeBossMementoFromStorage() {
		IPersistentStorage storage = Services.GetInstance().GetPersistentStorage();
		if (storage.HasKey(SAVE_KEY) && storage.GetKeyVersion(SAVE_KEY) == SAVE_VERSION) {
			memento = storage.Load<Memento>(SAVE_KEY, false);
		}
		else {
			memento = new Memento();
			storage.Register<Memento>(SAVE_KEY, memento, SAVE_VERSION, false);
		}
	}

	[SerializeField] private GameObject tickPrefab;
	[SerializeField] private DailyGiftSlot[] slots;

	[SerializeField] private Sprite currentRewardColor;
    [SerializeField] private Selectable defaultSelectable;
    [SerializeField] private Transform collectBtn;

	[SerializeField] private DailyRewardFlowController dailyRewardFlowPrefab;

	private string transactionSku;
	private bool openPack = false;
	System.Action callback = null;
	IStore store;
	IGameDaily dailyGift;
    private Selectable previousSelectable;

	[SerializeField]
	private DailyGiftReward[] rewards;

    private int currentRewardNumber;
    [SerializeField]
    private float zOffset = -1f;

    private BackButtonController backControl = new BackButtonController();

	void Awake() {
		// Loading in Awake makes sure the memento exists before Start reads it in SetupScreen.
		InitializeBossMementoFromStorage();
	}

	void Start() {
		Services services = Services.GetInstance();
		store = services.GetStore();
		dailyGift = store.GetDaily(GIFT_ID);
		SetupScreen();

		string sku = dailyGift.RewardSku();
		PrepareTransaction(sku);

		// Remembers the focused control so it can be selected again on claim or destroy.
		if (EventSystem.current && EventSystem.current.currentSelectedGameObject && !EventSystem.current.currentSelectedGameObject.Equals(null)){
			previousSelectable = EventSystem.current.currentSelectedGameObject.GetComponent<Selectable>();
		}

		defaultSelectable.Select();
	}

    private void SetupScreen () {

		for (int i = 0; i < slots.Length; i++) {
			// With rewardsGiven at 2, slots 0 and 1 get an overlay and a tick, and slot 2 is
			// highlighted only if today's reward is available.
			if (i < memento.rewardsGiven) {
				slots[i].TurnOnBlackOverlay ();

				UnityEngine.Object.Instantiate (tickPrefab, slots[i].transform.position, Quaternion.identity, slots[i].transform);
			}
			else if (i == memento.rewardsGiven && dailyGift.HaveReward ()) {
				slots[i].Highlight ();
			}
		}

        collectBtn.gameObject.SetActive(dailyGift.HaveReward());
    }

    public void ShowScreen(bool automaticPopUp, System.Action callback) {
        backControl.Setup(ClaimButton);
        this.callback = callback;

        currentRewardNumber = memento.rewardsGiven + 1;

        if (automaticPopUp) {
            TaldeDex.Services.GetInstance().GetAnalytics().SendEvent("DailyReward", string.Format("DailyRewardOffered:{0}", currentRewardNumber), string.Format("DailyRewardOffered:{0}", rewards[memento.rewardsGiven].GetRewardId()), 0);
        }
        else {
            TaldeDex.Services.GetInstance().GetAnalytics().SendEvent("DailyReward", "DailyRewardClicked", "DailyRewardClicked", 0);
        }
    }

    public void ClaimButton () {
        // Done first so that neither a second tap nor a back press, which also calls this method,
        // repeats the claim.
        collectBtn.GetComponent<Button>().interactable = false;
		backControl.Clear();

		store.ConsumeDaily (dailyGift);

		TaldeDex.Services.GetInstance().GetAnalytics().SendEvent("DailyReward", string.Format("DailyRewardClaimed:{0}", currentRewardNumber), string.Format("DailyRewardClaimed:{0}", rewards[memento.rewardsGiven].GetRewardId()), 0);
        // Amounts are read before the counter advances, because advancing changes which entry
        // rewardsGiven indexes.
        StickerPack pack = rewards[memento.rewardsGiven].GetPack();
        int coins = rewards[memento.rewardsGiven].GetCoins();
        int gems = rewards[memento.rewardsGiven].GetGems();
        int exp = rewards[memento.rewardsGiven].GetExp();

        memento.rewardsGiven++;
		// With seven rewards, claiming the seventh makes the count 7, which wraps to 0.
		if (memento.rewardsGiven >= rewards.Length) {
			memento.rewardsGiven = 0;
		}

		if (coins > 0) {
			EventDispatcher.CoinGained (coins, false);
			EventDispatcher.SaveCurrency ();
			CoinBag.CurrentCoinBag.ShowCoinsMinusQuantity(coins);
			Singleton<UIWidgetMaker>.GetInstance().MakeCurrencyItemsFromUI(coins, collectBtn.position, UiCurrencyItemsController.CurrencyType.Coins, zOffset);
		}
		if (gems > 0) {
			
			store.AddVC("gems", gems, "daily");
			GemBag.CurrentGemBag.ShowGemsMinusQuantity(gems);
			Singleton<UIWidgetMaker>.GetInstance().MakeCurrencyItemsFromUI(gems, collectBtn.position, UiCurrencyItemsController.CurrencyType.Gems, zOffset);
		}
		if (exp > 0) {			
			Singleton<UIWidgetMaker>.GetInstance().MakeXpItemsFromUI(exp, collectBtn.position, UiXpItemsController.XpRewardType.Default, false);
			Singleton<XPManager>.GetInstance().GainXp(exp);
		}
		if (pack != null) {
			openPack = true;
			Singleton<StickerManager>.GetInstance().GetStickerPackGoodies(pack, true);
			// The closing callback goes to the pack screen, and openPack keeps OnDestroy from
			// calling it too.
			Singleton<UIWidgetMaker>.GetInstance().MakeOpenPacksScreen (new [] { pack }, false, true, callback);

            // Destroy takes effect at the end of the frame, so the lines below still run.
            Destroy(gameObject);
		
        }

		EventDispatcher.SaveCurrency();
        StartCoroutine(CloseWithDelay(1f));

        if (previousSelectable) {
            previousSelectable.Select();
        }
    }

    IEnumerator CloseWithDelay (float delay) {
        yield return new WaitForSecondsRealtime (delay);

        var screen = GetComponent<ScreenController> ();
		if (screen != null) {
			screen.Destroy ();
		}
		else {
			Pool.Destroy (gameObject);
		}
    }

    public void CloseScreen () {
        ScreenController screen = GetComponent<ScreenController>();
		// Closing is refused while the daily reward is still unclaimed.
		if (!dailyGift.HaveReward ()) {
			if (screen != null) {
				screen.Destroy();
			}
			else {
				Pool.Destroy(gameObject);
			}
		}
	}

	#region Transaction

	/// <summary>
	/// The handlers ignore other SKUs and unsubscribe after the first matching success or failure.
	/// </summary>
	private void PrepareTransaction(string sku) {
		transactionSku = sku;

		PlatformServices.OnPurchaseSuccess += Success;
		PlatformServices.OnPurchaseFailed += Fail;
	}

	private void FinishTransaction() {
		EventDispatcher.SaveCurrency();

		PlatformServices.OnPurchaseSuccess -= Success;
		PlatformServices.OnPurchaseFailed -= Fail;
	}

	private void Success(string sku) {
		if (!sku.Equals(transactionSku)) {
			return;
		}
		FinishTransaction();
	}

	private void Fail(string sku) {
		if (!sku.Equals(transactionSku)) {
			return;
		}
		FinishTransaction();
	}
	#endregion

	#region destroy
	void OnDestroy() {
		if (previousSelectable) {
            previousSelectable.Select();
        }

        if (openPack) {
			return;
		}    

		if (callback != null) {
			callback();
			// Cleared so the callback cannot run twice.
			callback = null;
		}
	}

	#endregion
}
