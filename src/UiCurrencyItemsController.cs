/*
 * Animates a currency reward as a set of flying items. GiveCurrency picks an item count from the
 * configured waves, shows a "+amount" label, splits the amount across the items and starts one
 * delayed spawn coroutine per item. Each spawned UiCurrencyItem receives its share, an end
 * position and this controller, and reports back through AnimationFinished. That call lowers the
 * count and the undelivered amount and passes the amount to the coin or gem bag. When the last
 * item reports, the controller goes back to the pool and the label is destroyed a second later.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

/// Controller for the UiCurrencyItem animations
public class UiCurrencyItemsController : MonoBehaviour
{
    [SerializeField]
	private UiCurrencyItem[] uiCurrencyItemPrefabs = null;
    [SerializeField]
    private CurrencyWave[] gemWaves = null;
    [SerializeField]
    private CurrencyWave[] coinWaves = null;
    [SerializeField]
    private Vector2 rndRadioIncrment = new Vector2(25f, 25f);
    [SerializeField]
    private Vector2 rndDelayIncrement = new Vector2(0.05f, 0.2f);
    [SerializeField]
    private Text currencyText = null;

    /// <summary>
    /// Set by SetCustomPosition and not cleared anywhere in this class, so once set it overrides
    /// the bag positions for all later spawns of this instance.
    /// </summary>
    private Vector3 customPosition = Vector3.zero;
    private bool isCustomPosition = false;
    /// <summary>
    /// Items still expected to report back; set by GiveCurrency and decremented in
    /// AnimationFinished.
    /// </summary>
    private int itemsCount;

    /// <summary>
    /// Depth at which the label and items are placed; SetZOffset changes it.
    /// </summary>
    private float zPos = -400f;
    private string numberFormat = "+{0}";
    /// <summary>
    /// Amount not yet delivered by finished items, handed to the coin or gem bag each time an item
    /// finishes.
    /// </summary>
    private int remainingAmount;

    /// Sets the z offset
    /// <param name="offset">Z offset.</param>
    public void SetZOffset(float offset)
    {
        zPos = offset;
    }

    /// Sets a custom end position
    /// <param name="custom">Custom final position.</param>
    public void SetCustomPosition(Vector3 custom)
    {
        customPosition = custom;
        isCustomPosition = true;
    }

    /// Adds an animation of currency to the player counter
    /// <returns> the total animation waiting time </returns>
    public float GiveCurrency(int amount, CurrencyType rewardType)
    {
        // avoid giving currency to the player if the value is below 1
        if (amount <= 0)
        {
            // A non-positive amount sends the controller back to the pool at once and reports no
            // animation time.
            Pool.Destroy(gameObject);
            return 0;
        }

        itemsCount = 0;

        // the waves modify the number of times the prefab will appear on screen
        switch (rewardType)
        {
            case CurrencyType.Gems:
                // Waves must be sorted by ascending amountNeeded: the loop keeps the last wave
                // whose threshold the amount reaches and stops at the first one it misses.
                // Example: waves 10→3, 100→6 and 1000→10 with an amount of 250 give 6 items.
                for (int i = 0; i < gemWaves.Length; i++)
                {
                    if (gemWaves[i].amountNeeded <= amount)
                    {
                        itemsCount = gemWaves[i].itemsCount;
                    }
                    else
                    {
                        break;
                    }
                }
                break;
            case CurrencyType.Coins:
                for (int i = 0; i < coinWaves.Length; i++)
                {
                    if (coinWaves[i].amountNeeded <= amount)
                    {
                        itemsCount = coinWaves[i].itemsCount;
                    }
                    else
                    {
                        break;
                    }
                }
                break;
            default:
                break;
        }

        // When no wave threshold is reached, nothing is spawned, the label stays untouched and
        // zero is returned.
        if (itemsCount <= 0)
        {
            return 0;
        }

        float minRadio = 0;
        float maxRadio = 0;
        float delay = 0;
        float maxDelay = 0;

        Vector3 offset = Vector3.zero;

        // With a UI camera, the label is moved zPos along the direction from the camera to the
        // label; otherwise it is moved straight along z.
        if (Singleton<UIWidgetMaker>.GetInstance().IsUICameraEnabled())
        {
            offset = currencyText.transform.position - Singleton<UIWidgetMaker>.GetInstance().UiCamera.transform.position;
            offset.Normalize();
            offset *= zPos;
        }
        else
        {
            offset = new Vector3(0, 0, zPos);
        }

        currencyText.gameObject.SetActive(true);
        currencyText.transform.SetParent(transform.parent, true);
        currencyText.transform.localPosition = transform.localPosition + offset;

        float radioUICamera = Vector3.Distance(Singleton<UIWidgetMaker>.GetInstance().GetCurrentCamera().transform.position, Singleton<UIWidgetMaker>.GetInstance().transform.position);
        float radioCanvas = Vector3.Distance(Singleton<UIWidgetMaker>.GetInstance().GetCurrentCamera().transform.position, currencyText.transform.position);

        // Scale compensates for depth, using the camera's distance to the label over its distance
        // to the UIWidgetMaker. Example: 1200 over 1000 scales the label by 1.2.
        currencyText.transform.localScale = Vector3.one * radioCanvas / radioUICamera;
        currencyText.GetComponent<Tween>().SetFinishActionFinish(() =>
        {
            currencyText.gameObject.SetActive(false);
        });

        currencyText.text = string.Format(numberFormat, Functions.NumericFormat(amount)); 

        // The enum value is the prefab index, so uiCurrencyItemPrefabs must list the gems prefab
        // first and the coins prefab second.
        UiCurrencyItem prefab = uiCurrencyItemPrefabs[(int)rewardType];

        // Integer split. Example: 250 over 6 items gives 41 each with a remainder of 4, and the
        // last item carries 45, so the items add up to 250.
        int currencyPerItem = Mathf.FloorToInt(amount / itemsCount);
        int remainingItems = amount % itemsCount;

        remainingAmount = amount;

        for (int i = 0; i < itemsCount; i++)
        {
            // Delays and radii accumulate, so item i spawns within the time window and ring
            // between item i-1's values and its own; the first item's lower bounds are zero.
            delay += UnityEngine.Random.Range(rndDelayIncrement.x, rndDelayIncrement.y);
            maxRadio += UnityEngine.Random.Range(rndRadioIncrment.x, rndRadioIncrment.y);
            StartCoroutine(SpawnUiItem(minRadio, maxRadio, maxDelay, delay, i == itemsCount - 1 ? currencyPerItem + remainingItems : currencyPerItem, prefab, rewardType));

            maxDelay = delay;
            minRadio = maxRadio;
        }

        currencyText.transform.SetAsLastSibling();

        // Upper-bound estimate: each delay step is at most rndDelayIncrement.y, plus one flight.
        // Example: 6 items, a 0.2 s maximum step and a 1 s fly time give 2.2 s.
        return itemsCount * rndDelayIncrement.y + prefab.flyTime;
    }

    /// Spawns an UiCurrencyItem
    private IEnumerator SpawnUiItem(float minRadio, float maxRadio, float minDelay, float maxDelay, int amount, UiCurrencyItem prefab, CurrencyType rewardType)
    {
        if (maxDelay > 0)
        {
            // Real-time waiting means a zero or reduced time scale doesn't stall the spawns.
            yield return new WaitForSecondsRealtime(UnityEngine.Random.Range(minDelay, maxDelay));
        }

        float radio = UnityEngine.Random.Range(minRadio, maxRadio);
        // A random direction times a radius within the ring; only x and y are used, and z is
        // replaced by zPos.
        Vector3 offset = UnityEngine.Random.onUnitSphere * radio;

        UiCurrencyItem currencyItem = Pool.Instantiate(prefab.gameObject).GetComponent<UiCurrencyItem>();
        currencyItem.transform.SetParent(transform.parent, false);
        currencyItem.transform.localRotation = Quaternion.identity;
        currencyItem.transform.localPosition = transform.localPosition + new Vector3(offset.x, offset.y, zPos);

        if (Singleton<UIWidgetMaker>.GetInstance().IsUICameraEnabled())
        {
            float radioUICamera = Vector3.Distance(Singleton<UIWidgetMaker>.GetInstance().GetCurrentCamera().transform.position, Singleton<UIWidgetMaker>.GetInstance().transform.position);
            float radioCanvas = Vector3.Distance(Singleton<UIWidgetMaker>.GetInstance().GetCurrentCamera().transform.position, currencyItem.transform.position);

            currencyItem.transform.localScale = Vector3.one * radioCanvas / radioUICamera;
        }

        // A custom position takes precedence over the bags, and the bags are queried when each
        // item spawns, not when GiveCurrency runs.
        if (isCustomPosition)
        {
            currencyItem.SetEndPosition(customPosition);
        }
        else if (rewardType == CurrencyType.Gems)
        {
            currencyItem.SetEndPosition(GemBag.CurrentGemBag.GetGemsFinalPos());
        }
		else if (rewardType == CurrencyType.Coins)
		{
			currencyItem.SetEndPosition(CoinBag.CurrentCoinBag.GetCoinsFinalPos());
		}

        currencyItem.SetCurrencyAmount(amount);
        currencyItem.SetController(this);  
    }

    /// Function called when an UiCurrencyItem has finished his animation
    public void AnimationFinished(int amount, CurrencyType type)
    {
        // Called once per item; when the count reaches zero, the controller and the label are
        // cleaned up.
        --itemsCount;
        remainingAmount -= amount;

        if (type == CurrencyType.Coins)
        {
			if (CoinBag.CurrentCoinBag != null)
			{
				// Passes the amount that is still undelivered; after the last item it is zero.
				CoinBag.CurrentCoinBag.ShowCoinsMinusQuantity(remainingAmount);
			}
        }
        else if (type == CurrencyType.Gems)
        {
			if (GemBag.CurrentGemBag != null)
			{
				GemBag.CurrentGemBag.ShowGemsMinusQuantity(remainingAmount);
			}
        }

        if (itemsCount <= 0)
        {
            Pool.Destroy(gameObject);

            // GiveCurrency reparented the label away from this object, so it doesn't go back to
            // the pool with it and is destroyed separately after one second.
            Destroy(currencyText.gameObject, 1f);
        }
    }

    public enum CurrencyType
    {
        Gems = 0,
        Coins = 1
    }

    /// Currency wave
    [System.Serializable]
    public struct CurrencyWave
    {
        /// The amount required to use the documented number of items
        public int amountNeeded;
        /// The number of items spawned
        public int itemsCount;
    }
}
