/*
 * During a rewind, sets the Animator's "InverseTimeScale" parameter to the inverse of
 * Time.timeScale every frame. The component stays disabled outside rewinds. A rewind start enables
 * it, and a rewind end or restart resets the parameter to 1 and disables it again.
 */
using UnityEngine;

[RequireComponent(typeof(Animator))]
public class RewindSpeedCompensation : MonoBehaviour
{
    /// <summary>
    /// Lower limit that keeps the division finite when the time scale is 0.
    /// </summary>
    private const float MIN_TIME_SCALE = 0.00001f;
    private static int inverseTimeScaleHash = Animator.StringToHash("InverseTimeScale");
    private Animator animator;

    // Use this for initialization
    void Start ()
    {
        animator = GetComponent<Animator>();
        // Starts disabled so that Update runs only between the start and end of a rewind.
        enabled = false;
        animator.SetFloat(inverseTimeScaleHash, 1);

        EventDispatcher.onEndRewind += OnEndRewind;
        EventDispatcher.onRestart += OnEndRewind;
        EventDispatcher.onStartRewind += OnStartRewind;
    }

    private void OnDestroy()
    {
        EventDispatcher.onEndRewind -= OnEndRewind;
        EventDispatcher.onRestart -= OnEndRewind;
        EventDispatcher.onStartRewind -= OnStartRewind;
    }

    // Update is called once per frame
    void Update ()
    {
        // Example: a time scale of 0.25 gives 4. A time scale of 0 is raised to 0.00001, which
        // gives 100000.
        float timeScale = Mathf.Max(Time.timeScale, MIN_TIME_SCALE);

        animator.SetFloat(inverseTimeScaleHash, 1f / timeScale);
    }

    private void OnEndRewind()
    {
        animator.SetFloat(inverseTimeScaleHash, 1);
        enabled = false;
    }

    private void OnStartRewind()
    {
        enabled = true;
    }
}
