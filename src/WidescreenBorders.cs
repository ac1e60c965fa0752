/*
 * Plays letterbox border animations on this object's Animator, with a normal and a warning variant
 * for showing and hiding. Each public method starts its state at once, then starts a coroutine
 * that waits extraDelay through CoroutineUtil.WaitForRealSeconds before invoking the optional
 * callback, so the callback's timing comes from that delay, not from the animation ending.
 */
using System.Collections;
using UnityEngine;

public class WidescreenBorders : MonoBehaviour
{
	public delegate void ActivationCallBack();
    public delegate void DeactivationCallBack();

	private Animator animator;
	/// <summary>
	/// Hashed once per class from the state names below; the names are compile-time constants, so
	/// declaring them later is fine.
	/// </summary>
	private static int activateWidescreenHash = Animator.StringToHash(ACTIVATE_NAME);
	private static int deactivateWidescreenHash = Animator.StringToHash(DEACTIVATE_NAME);
	private static int activateBossWidescreenHash = Animator.StringToHash(ACTIVATE_BOSS_NAME);
	private static int deactivateBossWidescreenHash = Animator.StringToHash(DEACTIVATE_BOSS_NAME);

	private const string ACTIVATE_NAME = "ActivateWidescreen";
	private const string DEACTIVATE_NAME = "DeactivateWidescreen";
	private const string ACTIVATE_BOSS_NAME = "ActivateBossWidescreen";
	private const string DEACTIVATE_BOSS_NAME = "DeactivateBossWidescreen";

	private void Awake()
	{
		// Cached once here, and every public method uses it, so an Animator must be on this same
		// object.
		this.animator = base.GetComponent<Animator>();
	}

	public void ActivateWidescreen(ActivationCallBack callback = null, float extraDelay = 0f)
	{
		this.animator.Play(activateWidescreenHash);

		StartCoroutine(CallActivationCallback(callback, extraDelay));
	}

    public void DeactivateWidescreen(DeactivationCallBack callback = null, float extraDelay = 0f) {
        this.animator.Play (deactivateWidescreenHash);

        StartCoroutine(CallDeactivationCallback(callback, extraDelay));
    }

	public void ActivateWarningWidescreen(ActivationCallBack callback = null, float extraDelay = 0f)
	{
		this.animator.Play(activateBossWidescreenHash);

		StartCoroutine(CallActivationCallback(callback, extraDelay));
	}

	public void DeactivateWarningWidescreen(DeactivationCallBack callback = null, float extraDelay = 0f)
	{
		this.animator.Play(deactivateBossWidescreenHash);

		StartCoroutine(CallDeactivationCallback(callback, extraDelay));
	}

	private IEnumerator CallActivationCallback(ActivationCallBack callback, float extraDelay = 0f)
	{
		// The callback runs only if this component's coroutines keep running through the wait;
		// disabling or destroying the object first skips it.
		yield return StartCoroutine(CoroutineUtil.WaitForRealSeconds(extraDelay));

		if (callback != null)
			callback();
	}

	private IEnumerator CallDeactivationCallback(DeactivationCallBack callback, float extraDelay = 0f)
	{
		yield return StartCoroutine(CoroutineUtil.WaitForRealSeconds(extraDelay));

		if (callback != null)
			callback();
	}
}
