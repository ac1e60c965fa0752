/*
 * Removes this object through Pool.WeakDestroy on rewind, game over or restart. The hooked flag
 * tracks whether the three handlers are subscribed. Awake subscribes and PoolOnDestroy
 * unsubscribes when the object returns to the pool. OnDestroy unsubscribes only while the object
 * is still hooked.
 */
using UnityEngine;

public class DestroyOnRewind : MonoBehaviour, IPoolable {
	bool hooked = false;

	void Awake () {
        hooked = true;
		EventDispatcher.onStartRewind += this.Erase;
		EventDispatcher.onGameOver += this.Erase;
		EventDispatcher.onRestart += this.Erase;
	}

	void OnDestroy ()
	{
		if (hooked)
		{
			EventDispatcher.onStartRewind -= this.Erase;
			EventDispatcher.onGameOver -= this.Erase;
			EventDispatcher.onRestart -= this.Erase;
		}
	}

    public void PoolAwake(bool firstTime)
    {
		// The first time is skipped because Awake already subscribed. Reuse resubscribes
		// rewind, game over and restart.
		if (!firstTime)
		{
			hooked = true;
			EventDispatcher.onStartRewind += this.Erase;
			EventDispatcher.onGameOver += this.Erase;
			EventDispatcher.onRestart += this.Erase;
		}
    }

	public void PoolOnDestroy (bool realDestroy)
	{
		hooked = false;
		EventDispatcher.onStartRewind -= this.Erase;
		EventDispatcher.onGameOver -= this.Erase;
		EventDispatcher.onRestart -= this.Erase;
	}

    public void PoolStart(bool firstTime)
    {
    }

    void Erase ()
	{
		Pool.WeakDestroy (gameObject);
	}
}
