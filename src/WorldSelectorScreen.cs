/*
 * Carousel screen for choosing a world to warp to. Start localizes the world texts, selects the
 * farthest recorded world and snaps the strip there. ChangeWorld moves the selection one step, and
 * Update eases worldsParent toward the new position. For each selection, one of three panels is
 * shown, chosen from the visited flag and whether the world_selector feature is active. Select
 * starts level generation and closes the screen when generation stops. BuySelectedWorld runs the
 * purchase through BuyProductHandler, showing an exchange dialog first when one is needed.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections;

public class WorldSelectorScreen : ScreenController 
{
	#region Structs
	[Serializable]
	public class WorldData
	{
		public string worldName = string.Empty;
		public string worldDescription1 = string.Empty;
		public string worldDescription2 = string.Empty;
		public string worldMusic = string.Empty;
	}
	#endregion

	#region Constants
	private const string BUY_ERROR_MESSAGE = "BUY_ERROR_MESSAGE";
	private const string SKU = "ingame.world_selector";
	private const string FEATURE = "world_selector";
	private const string WORLD_LABEL_PREFIX_FORMAT = "WorldStart:{0}";
	private const string WORLD_BUY_LABEL_PREFIX_FORMAT = "World {0}";
	#endregion

	#region Exposed
	[SerializeField]
	private float transitionDuration = 0.5f;
	[SerializeField]
	private float worldsOffset = 820.0f;
	[SerializeField]
	private float buyAnimDur = 2.0f;
	[SerializeField]
	private Button nextBtn;
	[SerializeField]
	private Button prevBtn;
	[SerializeField]
	private Button buyBtn;
	[SerializeField]
	private Transform worldsParent;
	[SerializeField]
	private Text[] worldNameLabels;
	[SerializeField]
	private Text[] worldDescr1Labels;
	[SerializeField]
	private Text[] worldDescr2Labels;
	[SerializeField]
	private Text[] worldPriceLabels;
	[SerializeField]
	private GameObject availableWorldRoot;
	[SerializeField]
	private GameObject lockedWorldRoot;
	[SerializeField]
	private GameObject toBuyWorldRoot;
	[SerializeField]
	private Animator buyAnimator;
	[SerializeField]
	private float lerpSpeed = 5.0f;
	[SerializeField]
	private WorldData[] worlds;
	#endregion

	#region Not_Exposed
	/// <summary>
	/// Distance in local units below which easing stops and the strip is placed exactly on target.
	/// </summary>
	private const float SNAP = 0.01f;
	/// <summary>
	/// Page i sits at x = -worldsOffset * i.
	/// </summary>
	private int worldSelectedIndex;
	/// <summary>
	/// True while Update is easing the strip; ForceSelectedPosition clears it.
	/// </summary>
	private bool repositioning;
	private LevelGenerator lvlGen;
	private Action previousAction;
	/// <summary>
	/// Non-null while a purchase is in progress; Buy ignores new requests until a result or a
	/// declined dialog clears it.
	/// </summary>
	private BuyProductHandler productBuyer;
	#endregion

	#region MonoBehaviourMethods
	protected override void Start ()
	{
		previousAction = TaldeDex.Services.GetInstance().GetBackKeyAction();
		TaldeDex.Services.GetInstance().SetBackKeyAction(Cancel);
		
		lvlGen = Singleton<LevelInfo>.GetInstance().GetLevelGenerator();
		
		backControl.Setup(Cancel);

		TaldeDex.II18NSupport support = TaldeDex.Services.GetInstance().GetI18NSupport();
		// Names and descriptions are localized in place once, before the first UpdateWorldInterface
		// call shows them.
		for(int i = 0; i < worlds.Length; i++)
		{
			worlds[i].worldDescription1 = support.LocalizeString(worlds[i].worldDescription1);
			worlds[i].worldDescription2 = support.LocalizeString(worlds[i].worldDescription2);
			worlds[i].worldName = support.LocalizeString(worlds[i].worldName);
		}

		// The screen opens on this world, placed there without easing.
		worldSelectedIndex = Singleton<RecorderOfWorlds>.GetInstance().GetFartherWorld();
		ForceSelectedPosition();
		UpdateWorldInterface();
		UpdateNextAndPrevButtons();
	}
	
	private void Update ()
	{
		if(repositioning)
		{
			Vector3 pos = worldsParent.localPosition;
			float x = pos.x;
			// For example, with worldsOffset 820 and index 2, the target is x = -1640.
			float dest = -worldsOffset*worldSelectedIndex;

			// Each frame closes a fraction of the remaining gap, so the strip slows down and would
			// never land exactly without the snap; at 60 fps with lerpSpeed 5, about 8% of the gap
			// closes per frame.
			x = Mathf.Lerp(x, dest, Time.deltaTime * lerpSpeed);
			
			if(Mathf.Abs(x-dest) <= SNAP)
			{
				ForceSelectedPosition();
			}
			else
			{
				pos.x = x;
				worldsParent.localPosition = pos;
			}
		}
	}
	
	protected override void OnDestroy()
	{
		base.OnDestroy();
		// Removing a handler that was never added has no effect, so this also holds when Select
		// never subscribed.
		lvlGen.onStopGeneration -= OnStopGeneration;
		TaldeDex.Services.GetInstance().SetBackKeyAction(previousAction);
	}
	#endregion

	#region Private_Methods
	private void ForceSelectedPosition()
	{
		repositioning = false;
		Vector3 pos = worldsParent.localPosition;
		pos.x = -worldsOffset*worldSelectedIndex;
		worldsParent.localPosition = pos;
	}

	private void OnStopGeneration(int level, bool isBoos, bool isTutorial, int levelTime, bool winOnLose, int zoneNumber, int bossNumber, int bossNumberInRun, bool moveTutorial, int fixedLevelNumber)
	{
		Destroy();
	}

	private void UpdateWorldInterface()
	{
		bool isVisited = Singleton<RecorderOfWorlds>.GetInstance().WorldWasVisited(worldSelectedIndex);

		// An empty FEATURE would make every visited world free; with the constant set, the store
		// decides.
		bool isFree = string.IsNullOrEmpty(FEATURE) || TaldeDex.Services.GetInstance().GetStore().IsFeatureActive(FEATURE);
        // World 0 always shows as available, whatever its visited or purchase state.
        bool isTutorialWorld = (worldSelectedIndex == 0);

		// Exactly one panel is active. World 0 gets available; any other world gets locked if
		// unvisited, available if visited and free, and to-buy if visited but not free.
		lockedWorldRoot.SetActive(!isTutorialWorld && !isVisited);
		availableWorldRoot.SetActive(isTutorialWorld || (isVisited && isFree));
		toBuyWorldRoot.SetActive(!isTutorialWorld && isVisited && !isFree);

		// The price is fetched only while the to-buy panel is showing.
		if(toBuyWorldRoot.activeSelf)
		{
			TaldeDex.ProductListing bestProduct = TaldeDex.Services.GetInstance().GetStore().GetProductListing(SKU);
			SetStringToTextArray(bestProduct.displayPrice, worldPriceLabels);
		}

		SetStringToTextArray(worlds[worldSelectedIndex].worldName, worldNameLabels);
		SetStringToTextArray(worlds[worldSelectedIndex].worldDescription1, worldDescr1Labels);
		SetStringToTextArray(worlds[worldSelectedIndex].worldDescription2, worldDescr2Labels);

		// The second argument is true for unvisited worlds.
		Singleton<BackgroundMusic>.GetInstance().SetWorldSelectScreenMusic(worlds[worldSelectedIndex].worldMusic, !isVisited);
	}

	private void UpdateNextAndPrevButtons()
	{
		// Each button greys out at its end; with a single world, both are disabled.
		prevBtn.interactable = worldSelectedIndex > 0;
		nextBtn.interactable = worldSelectedIndex < worlds.Length-1;
	}

	private void SetStringToTextArray(string str, Text[] texts)
	{
		for(int i = 0; i < texts.Length; i++)
		{
			texts[i].text = str;
		}
	}

	private IEnumerator PlayBuyAnimation(float delay)
	{
		buyAnimator.Play("Buy");
		
		// Input is locked for the animation's length, measured in unscaled time so that a zero
		// Time.timeScale does not stall it. The panels are refreshed only after the lock is
		// lifted.
		Singleton<UIWidgetMaker>.GetInstance().LockScreen(true, UIWidgetMaker.Order.Last);
		yield return new WaitForSecondsRealtime(delay);
		Singleton<UIWidgetMaker>.GetInstance().LockScreen(false, UIWidgetMaker.Order.Last);
		
		UpdateWorldInterface();
	}
	#endregion

	#region API
	public void ChangeWorld(int dir)
	{
		// Positive values become +1 and negative values -1; Mathf.Sign returns 1 for zero, so 0
		// also steps forward.
		dir = (int)Mathf.Sign(dir);
		// Steps past either end are ignored, which keeps the index within 0..worlds.Length-1.
		if(worldSelectedIndex+dir < worlds.Length && worldSelectedIndex+dir >= 0)
		{
			worldSelectedIndex += dir;
			repositioning = true;			
			UpdateWorldInterface();
			UpdateNextAndPrevButtons();
		}
	}

	public void Select()
	{
		// Choosing the world already being played just closes the screen; otherwise the screen
		// stays open until OnStopGeneration fires.
		if(Singleton<LevelInfo>.GetInstance().GetLevelType() != worldSelectedIndex)
		{
			lvlGen.onStopGeneration += OnStopGeneration;
			lvlGen.StartLevelGeneration(worldSelectedIndex);

			string lbl = string.Format(WORLD_LABEL_PREFIX_FORMAT, worldSelectedIndex);
			TaldeDex.Services.GetInstance().GetAnalytics().SendEvent("WarpTo", "WorldStart", lbl, 0L);
		}
		else
		{
			Destroy();
		}
	}

	public void Cancel()
	{
		// Cancel clears the destroy callback before destroying, unlike the Destroy calls used by
		// Select and OnStopGeneration.
		SetDestroyCallback(null);
		base.Destroy ();
	}

	public void BuySelectedWorld()
	{
		string lbl = string.Format(WORLD_BUY_LABEL_PREFIX_FORMAT, worldSelectedIndex);
		TaldeDex.Services.GetInstance().GetAnalytics().SendEvent("WarpTo", "WarpToMonetization", lbl, 0L);

		Buy(SKU);
	}

	private void Buy(string sku)
	{
		if(productBuyer != null)
		{
			return;
		}

		buyBtn.interactable = false;

		if(string.IsNullOrEmpty(sku))
		{
			OnPurchaseSuccess(sku);
			return;
		}

		productBuyer = new BuyProductHandler(sku, OnPurchaseSuccess, OnPurchaseFailed);
		productBuyer.SetCurrencyExchangeAnimation(buyBtn.transform.position, transform.parent.position);

		// When the player lacks the currency, a dialog first offers an exchange. If gemsGainCount
		// is positive, the currency field chooses between a gems and a plutonium top-up; otherwise
		// a coins top-up paid in gems is offered. The purchase continues only from
		// DialogCallbackExchange.
		if(productBuyer.currencyExchangeRequired)
		{
			if(productBuyer.gemsGainCount > 0)
			{
				if(productBuyer.currency == "gems")
				{
					Singleton<UIWidgetMaker>.GetInstance().MakeBuyGemsDialog(DialogCallbackExchange, productBuyer.gemsGainCount, productBuyer.monyDisplayPrice);
				}
				else
				{
					Singleton<UIWidgetMaker>.GetInstance().MakeNotEnoughPlutoniumDialog(DialogCallbackExchange, productBuyer.gemsGainCount, productBuyer.monyDisplayPrice);
				}
			}
			else
			{
				Singleton<UIWidgetMaker>.GetInstance().MakeNotEnoughCoinsDialog(DialogCallbackExchange, productBuyer.gemsPrice, productBuyer.coinsGainCount);
			}
		}
		else
		{
			productBuyer.Buy();
		}
	}

	/// <summary>
	/// Ok continues the pending purchase; any other exit drops it, re-enables the buy button and
	/// opens the shop screen.
	/// </summary>
	void DialogCallbackExchange(DialogController.ExitState state, string inputString)
	{
		if(state == DialogController.ExitState.Ok)
		{
			productBuyer.Buy();
		}
		else
		{
			productBuyer = null;
			buyBtn.interactable = true;
			Singleton<UIWidgetMaker>.GetInstance().MakeShopScreen();
		}
	}

	private void OnPurchaseFailed(string sku)
	{
		// Results with no purchase pending, or for another SKU, are ignored; a failure only
		// re-enables the button.
		if(productBuyer == null || sku != productBuyer.workingSku)
		{
			return;
		}

		productBuyer = null;
		buyBtn.interactable = true;
	}
	
	private void OnPurchaseSuccess(string sku)
	{
		if(productBuyer == null || sku != productBuyer.workingSku)
		{
			return;
		}

		// Cleared before the animation starts; the panels refresh when the animation coroutine
		// ends.
		productBuyer = null;

		StartCoroutine(PlayBuyAnimation(buyAnimDur));
	}
	#endregion
}
