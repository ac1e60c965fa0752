/*
 * Plays the Rewind animator trigger when a rewind starts and Stop when it ends or the game
 * restarts. Each handler resets the opposite trigger so an unconsumed one cannot fire afterwards.
 * The static events are unsubscribed on destroy.
 */
using UnityEngine;

[RequireComponent(typeof(Animator))]
public class RewindFX : MonoBehaviour {
	private static int stopHash = Animator.StringToHash("Stop");
    private static int rewindHash = Animator.StringToHash("Rewind");

	private Animator animator;

	private void Start() {
		this.animator = GetComponent<Animator>();
		EventDispatcher.onStartRewind += StartRewind;
		EventDispatcher.onEndRewind += StopRewind;
		EventDispatcher.onRestart += StopRewind;
	}

	private void OnDestroy() {
		EventDispatcher.onStartRewind -= StartRewind;
		EventDispatcher.onEndRewind -= StopRewind;
		EventDispatcher.onRestart -= StopRewind;
	}

	private void StartRewind() {
		this.animator.ResetTrigger(RewindFX.stopHash);
		this.animator.SetTrigger(RewindFX.rewindHash);
	}

	private void StopRewind() {
		this.animator.ResetTrigger(RewindFX.rewindHash);
		this.animator.SetTrigger(RewindFX.stopHash);
	}    
}
