/*
 * Calls a delegate once after a delay counted in scaled frame time, then removes this component. A
 * rewind that starts before the delay ends cancels the call.
 */
using UnityEngine;
using System.Collections;

public class DelayedAction : MonoBehaviour
{
	public delegate void Action ();

	Action action;

	bool forward;
	float timeLeft;

	public void Execute (Action fnc, float time)
	{
		this.action = fnc;
		// The coroutine's first pass runs at once and subtracts this frame's deltaTime, so that
		// amount is added back here.
		this.timeLeft = time + Time.deltaTime;
		this.forward = true;

		EventDispatcher.onStartRewind += delegate {
			this.forward = false;
		};

		StartCoroutine (this.ExecuteAction ());
	}

	IEnumerator ExecuteAction ()
	{
		while (this.forward)
		{
			this.timeLeft -= Time.deltaTime;
			if (this.timeLeft <= 0)
			{
				this.action ();
				break;
			}
			yield return null;
		}
		Destroy (this);
	}
}
