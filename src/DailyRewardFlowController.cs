/*
 * Plays a coin reward animation, then removes the daily screen. Play first calls Initialize, which
 * stores the widget maker, coin bag, start position and screen that the coroutine reads
 * afterwards. The coroutine locks the screen and waits while MOVEMENT_FX_COUNT coin effects are
 * sent one after another from the start position to the coin bag icon. It then returns the daily
 * screen to the pool, reloads the coin count from the store and unlocks the screen. The controller
 * destroys itself one second later.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class DailyRewardFlowController : MonoBehaviour
{
    private UIWidgetMaker widgetMaker;
    private CoinBag coinBag;

    private Vector3 coinsIniPos;
    private GameObject dailyScreen;

    [SerializeField]
    private GameObject coinMovFxPrefab;

    [SerializeField]
    private float coinsMovFxDelay = 0.1f;

    const int MOVEMENT_FX_COUNT = 4;

    public void Play(GameObject dailyScreen, Vector3 startPos)
    {
        Initialize(dailyScreen, startPos);
        StartCoroutine(DailyRewardFlow());
    }

    void Initialize(GameObject dailyScreen, Vector3 startPos)
    {
        widgetMaker = Singleton<UIWidgetMaker>.GetInstance();

        // Resetting local position, rotation and scale after reparenting aligns the controller
        // with the widget root, whatever transform it had before.
        transform.SetParent(widgetMaker.transform);
        transform.localPosition = Vector3.zero;
        transform.rotation = Quaternion.identity;
        transform.localScale = Vector3.one;

        coinBag = CoinBag.CurrentCoinBag;
        coinsIniPos = startPos;
        this.dailyScreen = dailyScreen;
    }

    IEnumerator DailyRewardFlow()
    {
        widgetMaker.LockScreen(true, UIWidgetMaker.Order.Last);

        // The screen stays locked until every effect has been spawned. With 4 effects and the
        // default 0.1 s delay, this wait is about 0.4 s because the loop waits after each spawn.
        yield return StartCoroutine(SpawnCoinsFx(coinsMovFxDelay, coinsIniPos));

        Pool.Destroy(dailyScreen);
        coinBag.UpdateCoinsFromStore();
        widgetMaker.LockScreen(false, UIWidgetMaker.Order.Last);

        // The spawned effects are children of this object, so they go with it when it is destroyed
        // one second later.
        Destroy(gameObject, 1);
    }

    private IEnumerator SpawnCoinsFx(float delay, Vector3 initialWorldPosition)
    {
        for (int i = 0; i < MOVEMENT_FX_COUNT; i++)
        {
            // Each effect takes the icon's rotation and is then parented under this controller.
            // Only the tween endpoints are set here; the TweenWorldPosition on the prefab performs
            // the motion.
            GameObject coinFx = Pool.Instantiate(coinMovFxPrefab, initialWorldPosition, coinBag.iconTransform.rotation);
            coinFx.transform.SetParent(transform);
		    coinFx.transform.localScale = Vector3.one;

	        TweenWorldPosition tween = coinFx.GetComponent<TweenWorldPosition>();
	        tween.from = initialWorldPosition;
	        tween.to = coinBag.iconTransform.position;

            yield return new WaitForSeconds(delay);
        }
    }

}
