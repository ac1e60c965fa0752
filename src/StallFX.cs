/*
 * Drives a stall effect animator from game events: it starts when the player starts falling and
 * stops on replay start, game over or restart.
 */
using UnityEngine;

[RequireComponent(typeof(Animator))]
public class StallFX : MonoBehaviour {
	private static int stopHash = Animator.StringToHash("Stop");
	private static int stallHash = Animator.StringToHash("Stall");

	Animator animator;

	void Start () {
		animator = GetComponent<Animator>();
		EventDispatcher.onPlayerStartsFalling += StartStall;
		EventDispatcher.onStartReplay += StopStall;
		EventDispatcher.onGameOver += StopStall;
		EventDispatcher.onRestart += StopStall;
	}

	void OnDestroy(){
		EventDispatcher.onPlayerStartsFalling -= StartStall;
		EventDispatcher.onStartReplay -= StopStall;
		EventDispatcher.onGameOver -= StopStall;
		EventDispatcher.onRestart -= StopStall;
	}

	void StartStall(){
		// The opposite trigger is reset first, so one left pending from an earlier event cannot
		// fire after this one and undo the new state.
		animator.ResetTrigger(stopHash);
		animator.SetTrigger(stallHash);
	}

	void StopStall(){
		animator.ResetTrigger(stallHash);
		animator.SetTrigger(stopHash);
	}
}
