/*
 * Plays a wake-up sequence for the selected Floyd, optionally paid in coins. Play stores the cost
 * and payment flag and starts the coroutine, which runs Initialize itself. The coroutine locks the
 * screen and pauses button visibility updates. When payment applies, it shows the cost and sends
 * coin effects to the Floyd or the widget root, then reloads the coin count. It fires the Awake
 * trigger, waits, runs the runs generator's wake-up, waits again and unlocks the screen. It does
 * not refresh the button selection, and it destroys itself after five seconds.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class WakeUpFloydFlowController : MonoBehaviour
{
    private UIWidgetMaker widgetMaker;
    private FloydBtnsMng buttonsMng;
    private FloydSelection currentFloyd;
    private RunsGenerator runsGenerator;
    private Animator currentFloydAnimator;
    private static int wakeUpHash = Animator.StringToHash("Awake");
    private string cost;
    private CoinBag coinBag;

    [SerializeField]
    private GameObject coinMovFxPrefab;

    [SerializeField]
    private GameObject coinCostFxPrefab;

    private const string COST_FX_FORMAT = "-{0}";

    private bool withCoin = true;

    [SerializeField]
    private float gemsMovFxDelay = 0.1f;


    const int MOVEMENT_FX_COUNT = 3;

    /// <summary>
    /// Passing false for withCoin skips the cost display, the coin effects and the coin refresh.
    /// </summary>
    public void Play(string cost, bool withCoin = true)
    {
        this.withCoin = withCoin;
        this.cost = cost;
        StartCoroutine(WakeUpFlow());
    }

    void Initialize()
    {
        widgetMaker = Singleton<UIWidgetMaker>.GetInstance();
        transform.SetParent(widgetMaker.transform);
        transform.localPosition = Vector3.zero;
        transform.rotation = Quaternion.identity;
        transform.localScale = Vector3.one;

        var floydSelector = Singleton<FloydSelector>.GetInstance();
        currentFloyd = floydSelector.currentSelected;
        // currentSelected may be null. The animator and runs generator then stay unset, and later
        // steps are skipped.
        if (currentFloyd != null)
        {
            currentFloydAnimator = floydSelector.currentSelected.GetComponentInChildren<Animator>();
        }

        // Used without a null check, so a FloydBtnsMng must exist in the scene.
        buttonsMng = FindObjectOfType<FloydBtnsMng>();

        if (currentFloyd)
        {
            runsGenerator = currentFloyd.GetComponentInChildren<RunsGenerator>();
        }

        coinBag = CoinBag.CurrentCoinBag;
    }

    IEnumerator WakeUpFlow()
    {
        Initialize();

        widgetMaker.LockScreen(true, UIWidgetMaker.Order.Last);
        buttonsMng.updateBtnVisibility = false;

        // Payment is shown only when all three checks pass: withCoin is set, the level is not in
        // its tutorial, and the FloydAsleepDone checkpoint was reached. The checkpoint string must
        // match the one the tutorial records.
        if (withCoin && !Singleton<LevelInfo>.GetInstance().InTutorial() && Singleton<TutorialManager>.GetInstance().WasItReachedCheckpoint("FloydAsleepDone"))
        {
            if (currentFloyd)
            {
                UseCoinsFloyd(currentFloyd.transform.position);
            }
            else
            {
                UseCoinsFloyd(widgetMaker.transform.position);
            }
            coinBag.UpdateCoinsFromStore();
        }


        if (currentFloyd)
        {
            // Run refreshing stays off from before the Awake trigger until the wake-up coroutine
            // completes.
            currentFloyd.refreshRunsEnable = false;
        }

        if (currentFloydAnimator)
        {
            currentFloydAnimator.SetTrigger(wakeUpHash);
        }

        // A fixed 1.5 s wait follows the trigger before button visibility updates resume.
        yield return new WaitForSeconds(1.5f);

        buttonsMng.updateBtnVisibility = true;

        if (runsGenerator)
        {
            yield return StartCoroutine(runsGenerator.PlayWakeUp());
        }

        if (currentFloyd)
        {
            currentFloyd.refreshRunsEnable = true;
        }

        // A further 0.4 s passes after the runs wake-up before input is unlocked.
        yield return new WaitForSeconds(0.4f);

        widgetMaker.LockScreen(false, UIWidgetMaker.Order.Last);

        Destroy(gameObject, 5);
    }

    private void UseCoinsFloyd(Vector3 coinFinalWorldPosition)
    {
        GameObject coinFx = Pool.Instantiate(coinCostFxPrefab, coinBag.iconTransform.position, coinBag.iconTransform.rotation);
        coinFx.transform.SetParent(transform);
        coinFx.transform.localScale = Vector3.one;
        // The cost text is a minus sign followed by the cost string, for example "40" shows "-40".
        coinFx.GetComponentInChildren<Text>().text = string.Format(COST_FX_FORMAT, cost);

        StartCoroutine(SpawnCoinsFx(gemsMovFxDelay, coinFinalWorldPosition));
    }

    /// <summary>
    /// Waits before each spawn, using the delay from gemsMovFxDelay. By default the three coin
    /// effects appear at 0.1, 0.2 and 0.3 s, each flying from the coin icon to the given position.
    /// </summary>
    private IEnumerator SpawnCoinsFx(float delay, Vector3 finalWorldPosition)
    {
        for (int i = 0; i < MOVEMENT_FX_COUNT; i++)
        {
            yield return new WaitForSeconds(delay);

            GameObject coinFx = Pool.Instantiate(coinMovFxPrefab, coinBag.iconTransform.position, coinBag.iconTransform.rotation);
            coinFx.transform.SetParent(transform);
            coinFx.transform.localScale = Vector3.one;
            TweenWorldPosition tween = coinFx.GetComponent<TweenWorldPosition>();
            tween.from = coinBag.iconTransform.position;
            tween.to = finalWorldPosition;
        }
    }
}
