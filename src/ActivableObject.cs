/*
 * Switch that damage turns on, or toggles when togglable, with the animator's "switch" bool
 * mirroring active. The start of a rewind turns it off and ignores damage until the next replay
 * starts, and Lock blocks damage the same way until Unlock or a replay.
 */
using UnityEngine;

public class ActivableObject : MonoBehaviour, IPoolable, IDamageReceptor
{
	[SerializeField] bool deflectBullets;
	[SerializeField] bool randomDeflection;

	[SerializeField] bool togglable;

	static int switchHash = Animator.StringToHash("switch");

	public bool active { get; private set; }
	/// <summary>
	/// False from the start of a rewind until the next replay starts; OnDamage does nothing while
	/// it is false.
	/// </summary>
	bool forward;
	bool locked;
	Animator animator;

	void Awake()
	{
		forward = true;
		animator = GetComponentInChildren<Animator>();
	}

	public void PoolAwake(bool firstTime)
	{
		active = false;
		forward = true;
		locked = false;
		// Subscribed on each pool wake and removed in PoolOnDestroy, so a reused object does not
		// subscribe twice.
		EventDispatcher.onStartRewind += Rewind;
		EventDispatcher.onStartReplay += Replay;
		animator.SetBool(switchHash, active);
	}

	public void PoolStart(bool firstTime)
	{
	}

	public void PoolOnDestroy(bool realDestroy)
	{
		EventDispatcher.onStartRewind -= Rewind;
		EventDispatcher.onStartReplay -= Replay;
	}

	public void OnDamage(float damage, GameObject dealer)
	{
		if (locked)
		{
			return;
		}
		if (forward)
		{
			if (togglable)
			{
				active = active ? false : true;
				animator.SetBool(switchHash, active);
			}
			else
			{
				active = true;
				animator.SetBool(switchHash, active);
			}
		}
	}

	public bool ReflectBullets() { return deflectBullets; }
	public bool RandomReflection() { return randomDeflection; }

	void Replay()
	{
		forward = true;
		// A replay also clears any lock.
		locked = false;
	}

	void Rewind()
	{
		active = false;
		forward = false;
		animator.SetBool(switchHash, active);
	}

	public void Lock()
	{
		locked = true;
	}

	public void Unlock()
	{
		locked = false;
	}

	public bool IsLocked()
	{
		return locked;
	}
}
