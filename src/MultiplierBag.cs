/*
 * Tracks the score multiplier shown in the HUD. Each multiplier-gained event adds to the current
 * value, records the session maximum, updates the audio and the label, and refills a countdown
 * bar. When the bar runs out the panel hides and the multiplier returns to 1. The static
 * CurrentMultiplierBag, set in Awake, lets GetMultiplier read the value without a reference.
 */
using TaldeDex;
using UnityEngine;
using UnityEngine.UI;

public class MultiplierBag : MonoBehaviour
{
    [SerializeField] private Text multipierUI;
    [SerializeField] private Image barUI;

    [GameDesignParam("GAME", "", Help = "Time for the filling in the multiplier bar.")]
    [SerializeField] private float multiplierBarTime = 3f;

    private const string ITEM_FOOD_SFX_EVENT = "item_food_pickup";

    private const string SCORE_MULTIPLIER_RTPC = "score_multiplier";

    public static MultiplierBag CurrentMultiplierBag { get; private set; }

    private CanvasGroup canvasGroup;

    private float timer;

    /// <summary>
    /// Highest multiplier reached; the start-replay event resets it to 0, and the bar timing out
    /// never lowers it.
    /// </summary>
    private int maxMultiplier = 0;

    private int currentMultipier = 1;

    private void Awake()
    {
        CurrentMultiplierBag = this;
    }

    private void Start()
    {
        canvasGroup = GetComponent<CanvasGroup>();
        canvasGroup.alpha = 0;
        EventDispatcher.onMultiplierGained += onMultiplierGained;
        EventDispatcher.onStartReplay += ResetMaxMultiplier;
    }

    void OnDestroy()
    {
        EventDispatcher.onMultiplierGained -= onMultiplierGained;
        EventDispatcher.onStartReplay -= ResetMaxMultiplier;
    }

    private void Update()
    {
        if (timer > 0)
        {
            // Drains the bar proportionally. With multiplierBarTime 3, after 1.5 seconds the bar
            // is half full.
            timer -= Time.deltaTime;
            barUI.fillAmount = timer / multiplierBarTime;

            if (timer <= 0)
            {
                canvasGroup.alpha = 0;
                // Expiry resets only the current multiplier, not the recorded maximum.
                currentMultipier = 1;
            }
        }
    }

    private void onMultiplierGained(int amount)
    {
        currentMultipier += amount;

        if (currentMultipier > maxMultiplier)
        {
            maxMultiplier = currentMultipier;
        }

        // Passes the multiplier to the audio engine so sound can follow it.
        AkSoundEngine.SetRTPCValue (SCORE_MULTIPLIER_RTPC, currentMultipier);
        WwiseEventManager.SendSFXEvent (ITEM_FOOD_SFX_EVENT, gameObject, false);

        // Every gain refills the full timer, so chained gains keep the multiplier alive.
        timer = multiplierBarTime;
        canvasGroup.alpha = 1;
        barUI.rectTransform.localScale = new Vector3(1, barUI.rectTransform.localScale.y, barUI.rectTransform.localScale.z);

        multipierUI.text = currentMultipier.ToString();

        // Broadcasts the new value to listeners of MultiplierApplied.
        EventDispatcher.MultiplierApplied(currentMultipier);
    }

    public static int GetMultiplier()
    {
        return CurrentMultiplierBag.currentMultipier;
    }

    public int GetMaxMultiplier()
    {
        return maxMultiplier;
    }

    public void ResetMaxMultiplier()
    {
        maxMultiplier = 0;
    }
}
