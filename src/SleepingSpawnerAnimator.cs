/*
 * Shows the spawner's sleeping visual on Clear, which runs on PoolStart, and hides it on Activate
 * by swapping the Show and Hide triggers.
 */
using UnityEngine;

public class SleepingSpawnerAnimator : MonoBehaviour, ISpawnerAnimator, IPoolable
{
	static int showHash = Animator.StringToHash("Show");
	static int hideHash = Animator.StringToHash("Hide");

	Animator animator;

	void Awake () {
		animator = GetComponentInChildren<Animator>();
	}

	public void PoolStart(bool firstTime) 
	{
		Clear();
	}

	public void PoolAwake(bool firstTime) { }

	public void PoolOnDestroy(bool realDestroy) { }

	public void Activate()
	{
		animator.ResetTrigger(showHash);
		animator.SetTrigger(hideHash);
	}

	public void Deactivate()
	{
	}

	public void Clear()
	{
		if(animator.isInitialized)
		{
			animator.ResetTrigger(hideHash);
			animator.SetTrigger(showHash);
		}
	}
}
