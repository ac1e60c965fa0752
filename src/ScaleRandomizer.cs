/*
 * Multiplies the object's scale by a random factor in [minScale, maxScale], in Awake or Start
 * depending on onStart. The matching pool callback repeats this on each reuse. Returning the
 * object to the pool restores the scale saved before the last change.
 */
using UnityEngine;

public class ScaleRandomizer : MonoBehaviour, IPoolable
{
    [SerializeField]
    private bool onStart;
    [SerializeField]
    private float minScale;
    [SerializeField]
    private float maxScale;

    private Vector3 originalScale;

    void Awake()
    {
        if (!onStart)
        {
            ChangeScale();
        }
    }

    void Start ()
    {
        if (onStart)
        {
            ChangeScale();
        }
    }

    public void PoolAwake(bool firstTime)
    {
        // Skipped on the first time, because Awake or Start has already applied the change.
        if (!firstTime && !onStart)
        {
            ChangeScale();
        }
    }

    public void PoolStart(bool firstTime)
    {
        if (!firstTime && onStart)
        {
            ChangeScale();
        }
    }

    public void PoolOnDestroy(bool realDestroy)
    {
        transform.localScale = originalScale;
    }

    private void ChangeScale()
    {
        // Saved before scaling so PoolOnDestroy can undo it: a scale of 2 with factor 1.5 becomes
        // 3, then goes back to 2.
        originalScale = transform.localScale;
        transform.localScale *= Random.Range(minScale, maxScale);
    }
}
