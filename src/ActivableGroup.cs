/*
 * Spawns or removes the mobs of every child Spawner according to floor-button presses. PoolAwake
 * wraps each Spawner in a SpawnedObj and puts it in its resting state: no mob normally, a spawned
 * mob when inverse is set. Once enough presses are held, Activate flips every wrapper to the
 * opposite state and shows root, and releasing presses reverses that through Deactivate. The
 * end-of-rewind and restart events force the group back to rest, and each SpawnedObj listens to
 * its mob's FinisherCallback so that a finished mob is not spawned again until it is cleared.
 */
using System.Collections;
using UnityEngine;

public class ActivableGroup : MonoBehaviour, IFloorButtonReceiver, IPoolable
{
	/// <summary>
	/// Number of presses that must be held at once; activatorCounter is compared against it with
	/// &gt;=.
	/// </summary>
	[SerializeField] private int activatorsRequired = 1;
	[SerializeField] bool resetOnActivate;
	/// <summary>
	/// When set, Deactivate ignores unforced calls, so the group stays on until a rewind or restart
	/// forces it off.
	/// </summary>
	[SerializeField] bool stayActivated;
	/// <summary>
	/// Swaps the two states: at rest the mobs are spawned, and activation removes them.
	/// </summary>
	[SerializeField] bool inverse;
	[SerializeField] bool resetOnReplay;
	[SerializeField] GameObject root;

	private Spawner[] spawners;
	private SpawnedObj[] spawnedObjs;

	private int activatorCounter = 0;
	private bool activated;

	public void PoolAwake(bool firstTime)
	{
		spawners = GetComponentsInChildren<Spawner>();
		spawnedObjs = new SpawnedObj[spawners.Length];

		for (int i = 0; i < spawners.Length; i++)
		{
			spawnedObjs[i] = new SpawnedObj(spawners[i]);
			if (!inverse)
			{
				spawnedObjs[i].Deactivate();
			} else
            {
				spawnedObjs[i].Activate(resetOnActivate);
			}
		}
	}

	public void PoolStart(bool firstTime)
	{
		EventDispatcher.onEndRewind += onEndRewind;
		EventDispatcher.onRestart += onEndRewind;
	}

	public void PoolOnDestroy(bool realDestroy)
	{
		EventDispatcher.onEndRewind -= onEndRewind;
		EventDispatcher.onRestart -= onEndRewind;
	}

	public void OnPushDown(Avatar avatar)
	{
		// Counts presses held at the same time, e.g. with 2 required the first press gives 1 and
		// does nothing, the second gives 2 and activates, and releasing either drops it to 1 and
		// deactivates.
		activatorCounter++;
		if (activatorCounter >= activatorsRequired)
		{
			Activate();
		}
	}

	public void OnPushUp(Avatar avatar)
	{
		activatorCounter--;
		if (activatorCounter < activatorsRequired)
		{
			Deactivate();
		}
	}

	void Activate()
	{
		// Stops presses beyond the threshold from spawning the mobs again.
		if (activated)
		{
			return;
		}

		if (root)
		{
			root.SetActive(true);
		}

		foreach (SpawnedObj obj in spawnedObjs)
		{
			if (!inverse)
			{
				obj.Activate(resetOnActivate);
			} else
            {
				obj.Deactivate();
            }
		}

		activated = true;
	}

	void Deactivate(bool forced = false)
	{
		// forced skips both guards, so onEndRewind resets the group even when it is idle or set to
		// stay activated.
		if (!activated && !forced)
		{
			return;
		}

		if(stayActivated && !forced)
        {
			return;
        }

		foreach (SpawnedObj obj in spawnedObjs)
		{
			if (!inverse)
			{
				obj.Deactivate();
			} else
            {
				obj.Activate(resetOnActivate);
			}
		}

		if (root)
		{
			root.SetActive(false);
		}

		activated = false;
	}

	void onEndRewind()
	{
		// Clearing the finished flags lets mobs that were finished be spawned again after the
		// reset.
		if (resetOnReplay)
		{
			foreach (SpawnedObj obj in spawnedObjs)
			{
				obj.Clear();
			}
		}
		Deactivate(true);
	}

	void OnDrawGizmosSelected()
	{
		foreach (SpawnedObj obj in spawnedObjs)
		{
			obj.OnDrawGizmos();
		}
	}

	/// <summary>
	/// Draws the line in 10 timed steps that grow toward the target, e.g. dur 1 gives steps of 0.1
	/// s, and the last step reaches 9/10 of the way.
	/// </summary>
	static public IEnumerator DrawRay(Vector3 from, Vector3 to, float dur, Color color)
	{
		int segments = 10;
		for (int i = 0; i < segments; i++)
		{
			Debug.DrawLine(from, from + (to - from) * ((float)i / (float)segments), color, dur / segments);
			yield return new WaitForSeconds(dur / segments);
		}
	}

	[System.Serializable]
	private class SpawnedObj
	{
		public GameObject gameObject;
		public Spawner spawner;
		public bool finished;

		public SpawnedObj(Spawner spawner)
		{
			this.spawner = spawner;
			this.Clear();
		}

		/// <summary>
		/// Acts only for the object this wrapper tracks now; it marks it finished, stops listening
		/// and forgets it.
		/// </summary>
		private void Finish(GameObject go)
		{
			if (go == gameObject)
			{
				finished = true;
				go.GetComponent<FinisherCallback>().OnFinish -= Finish;
				gameObject = null;
			}
		}

		public void Activate(bool reset)
		{
			if(reset)
            {
				Clear();
			}

			if(finished)
            {
				return;
            }

			// Removes any previous mob first, so each wrapper tracks at most one spawned object.
			Deactivate();
			gameObject = spawner.SpawnMob();
			FinisherCallback finCallback = gameObject.GetComponent<FinisherCallback>();
			// Adds a FinisherCallback when the mob lacks one, so Finish can always be subscribed.
			if (!finCallback)
			{
				finCallback = gameObject.AddComponent<FinisherCallback>();
			}
			finCallback.OnFinish += Finish;
		}

		public void Deactivate()
		{
			if (gameObject)
			{
				FinisherCallback finCallback = gameObject.GetComponent<FinisherCallback>();
				if (finCallback)
				{
					finCallback.OnFinish -= Finish;
				}
				// Only mobs that have not finished are returned to the pool here.
				if (!finished)
				{
					Pool.Destroy(gameObject);
				}
				gameObject = null;
			}
		}

		public void Clear()
		{
			this.finished = false;
		}

		public void OnDrawGizmos()
		{
			Gizmos.color = Color.cyan;
			if (spawner && gameObject)
			{
				Gizmos.DrawLine(spawner.transform.position, gameObject.transform.position);
			}
		}
	};
}
