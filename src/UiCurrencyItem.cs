/*
 * Pooled currency icon that flies from its spawn point to the target set by SetEndPosition, then
 * reports its amount and type to its controller and returns to the pool. PoolStart copies endPos
 * into the main tween, so SetEndPosition only affects a flight when called before it. An optional
 * secondary tween moves the icon by secondaryDisplacement, and the main tween's start is then set
 * to that displaced point. Spawn and arrival sounds depend on currency type. While the UI camera
 * is enabled, the icon is rescaled each frame by distance.
 */
using UnityEngine;

public class UiCurrencyItem : MonoBehaviour, IPoolable
{
	[SerializeField]
	private TweenWorldPosition mainTweenWorld;

	[SerializeField]
	private TweenWorldPosition secondaryTweenWorld;

	[SerializeField]
	private Vector3 secondaryDisplacement;

	private Vector3 iniPos = Vector3.zero;

	private Vector3 endPos = Vector3.zero;

	private int amount;

	[SerializeField]
	private UiCurrencyItemsController.CurrencyType type;

	private Vector3 originalScale;

	public float flyTime = 1f;

	private const string UI_COIN_SPAWN = "ui_coin_spawn";

	private const string UI_COIN_SUM = "ui_coin_sum";

	private const string UI_PLUTONIUM_SPAWN = "ui_plutonium_spawn";

	private const string UI_PLUTONIUM_SUM = "ui_plutonium_sum";

	private UIWidgetMaker widgetMaker;

	private UiCurrencyItemsController controller;

	private void Awake()
	{
		if (mainTweenWorld == null)
		{
			mainTweenWorld = GetComponent<TweenWorldPosition>();
		}
		// Captured once, so scaling in Update always starts from the prefab scale, not from the
		// last frame's scale.
		originalScale = base.transform.localScale;
	}

	void IPoolable.PoolAwake(bool firstTime)
	{
		// A reused item reports zero unless SetCurrencyAmount is called again.
		amount = 0;
		widgetMaker = Singleton<UIWidgetMaker>.GetInstance();
	}

	void IPoolable.PoolStart(bool firstTime)
	{
		iniPos = base.transform.position;
		mainTweenWorld.from = iniPos;
		mainTweenWorld.to = endPos;
		mainTweenWorld.Play();
		// Only the main tween's end triggers Finish.
		mainTweenWorld.SetFinishActionFinish(Finish);
		if (secondaryTweenWorld != null)
		{
			secondaryTweenWorld.from = iniPos;
			secondaryTweenWorld.to = iniPos + secondaryDisplacement;
			secondaryTweenWorld.Play();
			mainTweenWorld.from = secondaryTweenWorld.to;
		}
		// Currency types other than Coins and Gems play no sound.
		if (type == UiCurrencyItemsController.CurrencyType.Coins)
		{
			WwiseEventManager.SendSFXEvent(UI_COIN_SPAWN, base.gameObject, false);
		}
		else if (type == UiCurrencyItemsController.CurrencyType.Gems)
		{
			WwiseEventManager.SendSFXEvent(UI_PLUTONIUM_SPAWN, base.gameObject, false);
		}
	}

	void IPoolable.PoolOnDestroy(bool realDestroy)
	{
	}

	public void SetCurrencyAmount(int amount)
	{
		this.amount = amount;
	}

	public void SetController(UiCurrencyItemsController controller)
	{
		this.controller = controller;
	}

	private void Finish()
	{
		// The controller is told before the object is returned to the pool.
		controller.AnimationFinished(amount, type);
		if (type == UiCurrencyItemsController.CurrencyType.Coins)
		{
			WwiseEventManager.SendSFXEvent(UI_COIN_SUM, base.gameObject, false);
		}
		else if (type == UiCurrencyItemsController.CurrencyType.Gems)
		{
			WwiseEventManager.SendSFXEvent(UI_PLUTONIUM_SUM, base.gameObject, false);
		}
		Pool.Destroy(base.gameObject);
	}

	public void SetEndPosition(Vector3 endPos)
	{
		this.endPos = endPos;
	}

	private void Update()
	{
		if (widgetMaker.IsUICameraEnabled())
		{
			float num = Vector3.Distance(widgetMaker.GetCurrentCamera().transform.position, widgetMaker.transform.position);
			float num2 = Vector3.Distance(widgetMaker.GetCurrentCamera().transform.position, base.transform.position);
			// Example: camera 10 units from the widget maker and 5 from this item gives
			// originalScale * 5 / 10, half size.
			base.transform.localScale = originalScale * num2 / num;
		}
	}
}
