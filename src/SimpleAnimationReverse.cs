/*
 * When a rewind starts, switches the Animator to a reverse state at the mirrored point of the
 * current one, so playback runs backwards from where it was. The object listens for the rewind
 * event from PoolStart until PoolOnDestroy.
 */
using UnityEngine;

public class SimpleAnimationReverse : MonoBehaviour, IPoolable
{
    [SerializeField]
    private string reverseAnimation;

    private Animator animator;
    private float normalizedTime;
    private int reverseHash;
    private bool toRewind;


    private void Awake()
    {
        animator = GetComponent<Animator>();

        reverseHash = Animator.StringToHash(reverseAnimation);
    }

    void LateUpdate()
    {
        // The switch waits until LateUpdate and happens once for each rewind event.
        if (toRewind)
        {
            toRewind = false;
            this.normalizedTime = animator.GetCurrentAnimatorStateInfo(0).normalizedTime;
            // Example: 0.3 of the way through the clip starts the reverse state at 0.7. A
            // normalized time of 0 or less starts it at 0.
            this.animator.Play(reverseHash, -1, (normalizedTime > 0) ? 1 - normalizedTime : 0);
        }
    }

    void Rewind()
    {
        toRewind = true;
    }

    public void PoolAwake(bool firstTime)
    {
        toRewind = false;
    }

    public void PoolStart(bool firstTime)
    {
        EventDispatcher.onStartRewind += Rewind;
    }

    public void PoolOnDestroy(bool realDestroy)
    {
        EventDispatcher.onStartRewind -= Rewind;
    }
}
