/*
 * Fires the animator's Spawn trigger on activation; Clear drops a pending trigger once the
 * animator is initialized.
 */
using UnityEngine;

public class InstantAnimator : MonoBehaviour, ISpawnerAnimator
{
	static int spawnHash = Animator.StringToHash("Spawn");
	Animator animator;

	void Awake () {
		animator = GetComponentInChildren<Animator>();
	}

	public void Activate()
	{
		animator.SetTrigger(spawnHash);
	}

	public void Deactivate()
	{
	}

	public void Clear()
	{
		if (animator != null && animator.isInitialized)
		{
			animator.ResetTrigger(spawnHash);
		}
	}
}
