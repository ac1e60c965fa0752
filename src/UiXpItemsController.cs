/*
 * Plays an XP reward as a group of flying UiXpItems, or credits it directly when the animation is
 * skipped. GiveXp picks an item count from xpWaves, shows a "+xp" label and starts one delayed
 * spawn coroutine per item; only the first item carries the xp. Each coroutine places its item at
 * a random offset scaled for depth and then counts itself off in SpawnCompleted. SpawnCompleted
 * sends the controller back to the pool once every item has spawned.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class UiXpItemsController : MonoBehaviour
{
    [SerializeField]
    private UiXpItem[] xpItemPrefabs = null;
    [SerializeField]
    private XpWave[] xpWaves = null;
    [SerializeField]
    private Vector2 rndRadioIncrment = new Vector2(25f, 25f);
    [SerializeField]
    private Vector2 rndDelayIncrement = new Vector2(0.05f, 0.2f);
    [SerializeField]
    private Text xpText = null;

    /// <summary>
    /// Items not yet spawned; this counts spawns, not finished flights.
    /// </summary>
    private int itemsCount;

    private string xpFormat = "+{0}";

    public float GiveXp(int xp, XpRewardType rewardType = XpRewardType.Default, bool skipAnimation = false)
    {
        // avoid giving xp to the player if the xp value is below 1
        if (xp <= 0)
        {
            // Non-positive xp sends the controller back to the pool and reports no animation time.
            Pool.Destroy(gameObject);
            return 0f;
        }
        else
        {
            if (skipAnimation)
            {
                // Skipping the animation credits the bar directly if a PlayerExp exists and
                // reports zero time.
                if (Singleton<PlayerExp>.GetInstance() != null)
                {
                    Singleton<PlayerExp>.GetInstance().UpdateExpBar(xp);
                }

                Pool.Destroy(gameObject);
                return 0f;
            }
        }

        // the waves modify the number of times the prefab will appear on screen
        itemsCount = 1;
        // Defaults to one item when no threshold is reached. Waves must be in ascending requiredXp
        // order, because the loop stops at the first wave above xp. Example: waves 50→3 and 500→8
        // with 120 xp give 3 items.
        for (int i = 0; i < xpWaves.Length; i++)
        {
            if (xpWaves[i].requiredXp <= xp)
            {
                itemsCount = xpWaves[i].itemsCount;
            }
            else
            {
                break;
            }
        }

        float minRadio = 0;
        float maxRadio = 0;
        float delay = 0;
        float maxDelay = 0;

        xpText.gameObject.SetActive(true);
        xpText.transform.SetParent(transform.parent, false);
        xpText.transform.localPosition = transform.localPosition;

        TweenScale tween = xpText.GetComponent<TweenScale>();

        if (Singleton<UIWidgetMaker>.GetInstance().IsUICameraEnabled())
        {
            float radioUICamera = Vector3.Distance(Singleton<UIWidgetMaker>.GetInstance().GetCurrentCamera().transform.position, Singleton<UIWidgetMaker>.GetInstance().transform.position);
            float radioCanvas = Vector3.Distance(Singleton<UIWidgetMaker>.GetInstance().GetCurrentCamera().transform.position, xpText.transform.position);

            // With a UI camera, the label tweens to a depth-compensating scale (distance to the
            // label over distance to the UIWidgetMaker); otherwise it tweens to unit scale. Either
            // way, the label goes back to the pool when the tween ends.
            tween.to = Vector3.one * radioCanvas / radioUICamera;
            tween.SetFinishActionFinish(() =>
            {
                Pool.Destroy(xpText.gameObject);
            });
        }
        else
        {
            float radioMapCamera = Vector3.Distance(Singleton<UIWidgetMaker>.GetInstance().GetCurrentCamera().transform.position, Singleton<UIWidgetMaker>.GetInstance().transform.position);
            float radioCanvas = Vector3.Distance(Singleton<UIWidgetMaker>.GetInstance().GetCurrentCamera().transform.position, xpText.transform.position);
            TweenScale tweenScale = xpText.GetComponent<TweenScale>();
            tween.to = Vector3.one;
            tween.SetFinishActionFinish(() =>
            {
                Pool.Destroy(xpText.gameObject);
            });
        }

        xpText.text = string.Format(xpFormat, xp.ToString());

        // The XpRewardType value is the prefab index, so xpItemPrefabs needs Default first and
        // Packs second.
        UiXpItem prefab = xpItemPrefabs[(int)rewardType];

        for (int i = 0; i < itemsCount; i++)
        {
            delay += UnityEngine.Random.Range(rndDelayIncrement.x, rndDelayIncrement.y);
            maxRadio += UnityEngine.Random.Range(rndRadioIncrment.x, rndRadioIncrment.y);

            // All the xp goes to item 0, so the bar is credited once; the other items fly with
            // zero xp.
            StartCoroutine(SpawnZpItem(minRadio, maxRadio, maxDelay, delay, i == 0 ? xp : 0, prefab));

            maxDelay = delay;
            minRadio = maxRadio;
        }

        // Upper bound on the animation length. Example: 3 items, a 0.2 s maximum step and a 1 s
        // fly time give 1.6 s.
        return itemsCount * rndDelayIncrement.y + prefab.flyTime;
    }

    private IEnumerator SpawnZpItem(float minRadio, float maxRadio, float minDelay, float maxDelay, int xp, UiXpItem prefab)
    {
        if (maxDelay > 0)
        {
            yield return new WaitForSecondsRealtime(UnityEngine.Random.Range(minDelay, maxDelay));
        }

        float radio = UnityEngine.Random.Range(minRadio, maxRadio);
        Vector3 offset = UnityEngine.Random.onUnitSphere * radio;

        UiXpItem xpItem = Pool.Instantiate(prefab.gameObject).GetComponent<UiXpItem>();
        // Without the false flag the world position is kept, but local position, scale and
        // rotation are reset right after.
        xpItem.transform.SetParent(transform.parent);
        xpItem.transform.localScale = Vector3.one;
        xpItem.transform.localRotation = Quaternion.identity;
        xpItem.transform.localPosition = transform.localPosition;

        if (Singleton<UIWidgetMaker>.GetInstance().IsUICameraEnabled())
        {
            float radioUICamera = Vector3.Distance(Singleton<UIWidgetMaker>.GetInstance().GetCurrentCamera().transform.position, Singleton<UIWidgetMaker>.GetInstance().transform.position);
            float radioCanvas = Vector3.Distance(Singleton<UIWidgetMaker>.GetInstance().GetCurrentCamera().transform.position, xpItem.transform.position);

            xpItem.transform.localScale = Vector3.one * radioCanvas / radioUICamera;
            // The random offset is scaled by the same depth ratio as the item, so the spread looks
            // the same on screen at any distance.
            xpItem.transform.localPosition += offset * (radioCanvas / radioUICamera);
        }
        else
        {
            float radioMapCamera = Vector3.Distance(Singleton<UIWidgetMaker>.GetInstance().GetCurrentCamera().transform.position, Singleton<UIWidgetMaker>.GetInstance().transform.position);
            float radioCanvas = Vector3.Distance(Singleton<UIWidgetMaker>.GetInstance().GetCurrentCamera().transform.position, xpItem.transform.position);
            xpItem.transform.localPosition += offset * (radioCanvas / radioMapCamera);
        }

        xpItem.SetXp(xp);

        yield return null;

        SpawnCompleted();
    }

    private void SpawnCompleted()
    {
        // Each spawn moves the label back to the last sibling, so it stays drawn over the items
        // spawned so far.
        xpText.transform.SetAsLastSibling();

        --itemsCount;
        // The controller goes back to the pool after the last spawn, while the items keep flying
        // on their own and the label is freed by its tween.
        if (itemsCount <= 0)
        {
            Pool.Destroy(gameObject);
        }
    }

    public enum XpRewardType
    {
        Default = 0,
        Packs = 1
    }

    /// Xp wave
    [System.Serializable]
    public struct XpWave
    {
        /// Xp required to use the documented number of items
        public int requiredXp;
        /// Number of items spawned
        public int itemsCount;
    }
}
