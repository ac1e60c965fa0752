/*
 * Forwards damage and bullet-reflection queries to the IDamageReceptor and IReflector on the
 * receptor GameObject, and can trigger a Hit animation. PoolAwake picks the animator: the override
 * if one is set, otherwise the first Animator in the children. PoolOnDestroy clears the trigger
 * and plays Idle, so a reused instance doesn't start mid-hit.
 */
using UnityEngine;

public class DamageRedirector : MonoBehaviour, IDamageReceptor, IPoolable, IReflector
{
    [SerializeField]
    GameObject receptor;
    [SerializeField]
    bool animateHit;
    [SerializeField]
    Animator overrideAnimator;

    Animator animator;
    static int hitHash = Animator.StringToHash("Hit");
    static int idleHash = Animator.StringToHash("Idle");

    public void PoolAwake(bool firstTime)
    {
        if (overrideAnimator)
        {
            animator = overrideAnimator;
        }
        else
        {
            animator = GetComponentInChildren<Animator>();
        }
    }

    public void PoolStart(bool firstTime)
    {
    }

    public void PoolOnDestroy(bool realDestroy)
    {
        if (animateHit)
        {
            animator.ResetTrigger(hitHash);
            animator.Play(idleHash);
        }
    }

    public void OnDamage(float damage, GameObject dealer)
    {
        if (animateHit)
        {
            animator.SetTrigger(hitHash);
        }
        // Looked up on every call; if receptor has no IDamageReceptor, the damage is dropped after
        // the animation.
        var damageReceptor = receptor.GetComponent<IDamageReceptor>();
        if (damageReceptor != null)
        {
            damageReceptor.OnDamage(damage, dealer);
        }
    }

    public bool ReflectBullets()
    {
        // Both reflection queries answer false when receptor has no IReflector.
        var reflector = receptor.GetComponent<IReflector>();
        if (reflector != null)
        {
            return reflector.ReflectBullets();
        }
        return false;
    }

    public bool RandomReflection()
    {
        var reflector = receptor.GetComponent<IReflector>();
        if (reflector != null)
        {
            return reflector.RandomReflection();
        }
        return false;
    }
}
