/*
 * Plays a gem-paid unlock sequence for the selected Floyd. The coroutine runs Initialize itself,
 * then locks the screen and pauses button visibility updates. It shows the cost at the gem icon,
 * sends gem effects to the Floyd (or to the widget root when none is selected) and reloads the gem
 * count. It fires the Unlock trigger, waits runsDelay and runs the runs generator's wake-up.
 * Finally it unlocks the screen, refreshes the button selection and destroys itself after four
 * seconds.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class UnlockFloydFlowController : MonoBehaviour
{
    private UIWidgetMaker widgetMaker;
    private FloydSelection currentFloyd;
    private RunsGenerator runsGenerator;
    private Animator currentFloydAnimator;
    /// <summary>
    /// Static, so the trigger hash is computed once for all instances.
    /// </summary>
    private static int unlockHash = Animator.StringToHash("Unlock");
    private string cost;
    private GemBag gemBag;

    [SerializeField]
    private GameObject gemMovFxPrefab;

    [SerializeField]
    private GameObject gemCostFxPrefab;

    private const string COST_FX_FORMAT = "-{0}";

    [SerializeField]
    private float runsDelay = 1.5f;

    [SerializeField]
    private float gemsMovFxDelay = 0.1f;

    const int MOVEMENT_FX_COUNT = 3;

	private FloydBtnsMng btnsMng;

    public void Play(string cost)
    {
        this.cost = cost;
        StartCoroutine(UnlockFlow());
    }

    void Initialize()
    {
        widgetMaker = Singleton<UIWidgetMaker>.GetInstance();
        transform.SetParent(widgetMaker.transform);
        transform.localPosition = Vector3.zero;
        transform.rotation = Quaternion.identity;
        transform.localScale = Vector3.one;

        // currentSelected may be null. The animator and runs generator then stay unset, and the
        // flow skips the steps that use them.
        var floydSelector = Singleton<FloydSelector>.GetInstance();
        currentFloyd = floydSelector.currentSelected;
        if (currentFloyd != null)
        {
            currentFloydAnimator = floydSelector.currentSelected.GetComponentInChildren<Animator>();
        }

		// The flow uses btnsMng without a null check, so a FloydBtnsMng must exist in the scene.
		btnsMng = FindObjectOfType<FloydBtnsMng> ();

        if (currentFloyd)
        {
            runsGenerator = currentFloyd.GetComponentInChildren<RunsGenerator>();
        }

        gemBag = GemBag.CurrentGemBag;
    }

    IEnumerator UnlockFlow()
    {
        Initialize();

        widgetMaker.LockScreen(true, UIWidgetMaker.Order.Last);
		btnsMng.updateBtnVisibility = false;
        
        if (currentFloyd)
        {
            UseGemsFloyd(currentFloyd.transform.position);
        }
        else
        {
            UseGemsFloyd(widgetMaker.transform.position);
        }
        gemBag.UpdateGemsFromStore();
        
        if (currentFloyd)
        {
            // Run refreshing stays off from before the Unlock trigger until the wake-up coroutine
            // finishes.
            currentFloyd.refreshRunsEnable = false;
        }

        if (currentFloydAnimator)
        {
            currentFloydAnimator.SetTrigger(unlockHash);
        }

        yield return new WaitForSeconds(runsDelay);

		btnsMng.updateBtnVisibility = true;

        if (runsGenerator)
        {
            yield return StartCoroutine(runsGenerator.PlayWakeUp());
        }
        if (currentFloyd)
        {
            currentFloyd.refreshRunsEnable = true;
        }


        widgetMaker.LockScreen(false, UIWidgetMaker.Order.Last);

		btnsMng.RefreshSelection ();

        Destroy(gameObject, 4);
    }

    private void UseGemsFloyd(Vector3 coinFinalWorldPosition)
    {
        GameObject coinFx = Pool.Instantiate(gemCostFxPrefab, gemBag.iconTransform.position, gemBag.iconTransform.rotation);
        coinFx.transform.SetParent(transform);
        coinFx.transform.localScale = Vector3.one;
        // The cost text is a minus sign followed by the cost string, for example "25" shows "-25".
        coinFx.GetComponentInChildren<Text>().text = string.Format(COST_FX_FORMAT, cost);

        // The effects run as a separate coroutine that the flow does not wait for.
        StartCoroutine(SpawnCoinsFx(gemsMovFxDelay, coinFinalWorldPosition));
    }

    /// <summary>
    /// Waits before each spawn, so with the default 0.1 s delay the three effects appear at 0.1,
    /// 0.2 and 0.3 s. Each flies from the gem icon to the given position.
    /// </summary>
    private IEnumerator SpawnCoinsFx(float delay, Vector3 finalWorldPosition)
    {
        for (int i = 0; i < MOVEMENT_FX_COUNT; i++)
        {
            yield return new WaitForSeconds(delay);

            GameObject coinFx = Pool.Instantiate(gemMovFxPrefab, gemBag.iconTransform.position, gemBag.iconTransform.rotation);
            coinFx.transform.SetParent(transform);
            coinFx.transform.localScale = Vector3.one;
            TweenWorldPosition tween = coinFx.GetComponent<TweenWorldPosition>();
            tween.from = gemBag.iconTransform.position;
            tween.to = finalWorldPosition;
        }
    }
}
