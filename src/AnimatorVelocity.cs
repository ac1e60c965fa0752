/*
 * Feeds the object's frame-to-frame movement speed, in units per second, into a float Animator
 * parameter named in the inspector.
 */
using UnityEngine;

[RequireComponent(typeof(Animator))]
public class AnimatorVelocity : MonoBehaviour
{
    [SerializeField]
    string animatorPropertyName = string.Empty;
    int animatorPropertyHash;

    Vector3 lastPosition = Vector3.zero;
    float speed;

    bool firstUpdate = true;

    Animator animator;

    private void OnEnable()
    {
        // The first frame after enabling only records a position, so movement that happened while
        // disabled doesn't show up as a speed spike.
        firstUpdate = true;
    }

    private void Awake()
    {
        animator = GetComponent<Animator>();
        animatorPropertyHash = Animator.StringToHash(animatorPropertyName);
    }

    private void Update()
    {
        if (firstUpdate)
        {
            firstUpdate = false;
            lastPosition = transform.position;
        }
        else
        {
            // Example: moving 0.5 units in a 0.02 s frame gives a speed of 25.
            speed = Vector3.Distance(transform.position, lastPosition) / Time.deltaTime;
            animator.SetFloat(animatorPropertyHash, speed);
            lastPosition = transform.position;
        }
    }
}
