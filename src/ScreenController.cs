/*
 * Base for UI screens that close with an optional animation. Destroy starts at most one coroutine.
 * It plays a blop sound and the close state if the Animator has one, waiting until it finishes. It
 * then clears back-button handling, waits while destroyEnabled is false, runs closeCallback once
 * and returns the object to Pool. Start wires the back button to Destroy.
 */
using UnityEngine;
using System;
using TaldeDex;
using System.Collections;

public class ScreenController : MonoBehaviour {
	private const string UI_BLOP = "ui_blop";

	private static int closeAnimationHash = Animator.StringToHash("Close");

	private Animator animator;
	private Coroutine destroyCoroutine;

	public Action closeCallback;
	protected BackButtonController backControl = new BackButtonController();
    protected bool destroyEnabled = true;

	protected virtual void Awake() {
		this.destroyCoroutine = null;
	}

	protected virtual void Start() {
		this.backControl.Setup(this.Destroy);
	}

	protected virtual void OnDestroy() {
		if (this.destroyCoroutine != null) {
			this.StopCoroutine(this.destroyCoroutine);
		    this.destroyCoroutine = null;
		}
	}

	public void SetDestroyCallback(Action destroyAction)	{
		this.closeCallback = destroyAction;
	}

	public virtual void Destroy() {
		this.Destroy(null);
	}

	public virtual void Destroy(string closeAnimation) {
        // Unity's overloaded equality also treats an already destroyed object as null.
        if (this.gameObject == null || this.gameObject.Equals(null)) {
            return;
        }
        // Calls made while a close is running are ignored.
        if (this.destroyCoroutine == null) {
			this.destroyCoroutine = this.StartCoroutine(this.DestroyCoroutine(closeAnimation));
		}
	}

	protected virtual IEnumerator DestroyCoroutine(string closeAnimation = null) {
		Animator animator = this.GetComponent<Animator>();
		int workingCloseHash = ScreenController.closeAnimationHash;
		if (closeAnimation != null) {
			workingCloseHash = Animator.StringToHash(closeAnimation);
		}
		WwiseEventManager.SendSFXEvent(UI_BLOP, this.gameObject, false);
		if (animator != null && animator.HasState(0, workingCloseHash)) {
			animator.Play(workingCloseHash);
			// One frame passes so the state info reports the new state before normalizedTime is
			// polled.
			yield return null;
            while (animator.GetCurrentAnimatorStateInfo(0).normalizedTime < 1f) {
                yield return null;
            }
        }
        backControl.Clear();
        // Subclasses can hold the close here by clearing destroyEnabled.
        while (!destroyEnabled) {
            yield return null;
        }
        if (this.closeCallback != null) {
            this.closeCallback();
            // Cleared so the callback runs at most once.
            this.closeCallback = null;
        }
        Pool.Destroy(this.gameObject);
        this.destroyCoroutine = null;
	}
}
