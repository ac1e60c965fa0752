/*
 * Flies an XP item from its spawn position to the PlayerExp's target over flyTime unscaled
 * seconds, shrinking towards 0.8 scale along animCurve. It then adds its xp to the bar and goes
 * back to the pool. With no PlayerExp, the item stays in place and awards nothing.
 */
using UnityEngine;

/// UI element of the Xp System
/// Moves to the PlayerExp to give him xp
public class UiXpItem : MonoBehaviour, IPoolable
{
    public float flyTime = 1f;

    [SerializeField]
    private AnimationCurve animCurve = null;

    private const string UI_EXP_SPAWN = "ui_exp_spawn";
    private const string UI_EXP_SUM = "ui_exp_sum";

    private Vector3 iniPos = Vector3.zero;
    private Vector3 endPos = Vector3.zero;
    private Vector3 iniScale = Vector3.one;
    private Vector3 endScale = new Vector3(0.8f, 0.8f, 0.8f);
    private float timer = 0f;
    private int xp;

    void IPoolable.PoolAwake(bool firstTime)
    {
        // Cleared on each pool awake, so a reused item awards nothing unless SetXp is called
        // again.
        xp = 0;
    }

    void IPoolable.PoolStart(bool firstTime)
    {
        timer = 0f;
        iniPos = transform.position;
        iniScale = transform.localScale;

        if (Singleton<PlayerExp>.GetInstance() != null)
        {
            endPos = Singleton<PlayerExp>.GetInstance().GetXpItemsFinalPosition();
        }
        else
        {
            endPos = iniPos;
        }

        WwiseEventManager.SendSFXEvent(UI_EXP_SPAWN, gameObject, false);
    }

    void IPoolable.PoolOnDestroy(bool realDestroy)
    {
    }

    public void SetXp(int xp)
    {
        this.xp = xp;
    }

    private void Update()
    {
        if (timer < flyTime)
        {
            // Unscaled time keeps the flight moving while the time scale is changed or zero.
            timer += Time.unscaledDeltaTime;
            float percentage = timer / flyTime;
            // Vector3.Lerp clamps the curve's output to 0..1, so the item never travels past
            // either end.
            percentage = animCurve.Evaluate(percentage);
            Vector3 pos = Vector3.Lerp(iniPos, endPos, percentage);
            transform.position = pos;

            transform.localScale = Vector3.Lerp(iniScale, endScale, percentage);
        }
        else
        {
            // Finish runs on the frame after timer reaches flyTime, once the final position has
            // been applied.
            Finish();
        }
    }

    private void Finish()
    {
        if (Singleton<PlayerExp>.GetInstance() != null)
        {
            Singleton<PlayerExp>.GetInstance().UpdateExpBar(xp);
        }

        Pool.Destroy(gameObject);
    }
}
