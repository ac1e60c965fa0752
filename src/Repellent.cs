/*
 * Pushes a mob back when its predicted position leaves every playable floor. Each frame, unless
 * rewinding or waiting after a push, it asks MobMover where the mob will be nextPosTime seconds
 * ahead. It keeps the current floor while the mob's x,z stays inside that floor's playable rect;
 * otherwise it looks up a floor at the prediction. When none is found it pushes through IPushable
 * and pauses the checks for waitAftherPush seconds. Rewind and replay events switch the checks off
 * and on.
 */
using System.Collections;
using UnityEngine;

[RequireComponent(typeof(IPushable))]
[RequireComponent(typeof(MobMover))]
public class Repellent : MonoBehaviour
{
	[SerializeField]
	bool pushToCenter = false;

	[SerializeField]
	float waitAftherPush = 0.5f;
	[SerializeField]
	float pushMagnitude = 8;
	[SerializeField]
	float nextPosTime = 0.2f;

	private IPushable pushable;
	private MobMover mover;
	private LevelInfo levelInfo;
	private Floor currentFloor;
	private Floor lastFloor;
	private Rect currentFloorRect;
	private Vector3 nextPos;
	private bool waiting = false;
	bool rewind = false;

	private void OnEnable()
	{
		// Clears the flag on re-enable, because deactivating the object stops the Wait coroutine
		// before it can reset it.
		waiting = false;
	}

	private void Start()
	{
		pushable = GetComponent<IPushable>();
		mover = GetComponent<MobMover>();
		levelInfo = Singleton<LevelInfo>.GetInstance();
		EventDispatcher.onStartRewind += OnRewind;
		EventDispatcher.onStartReplay += onStartReplay;
	}

	void OnDestroy()
	{
		EventDispatcher.onStartRewind -= OnRewind;
		EventDispatcher.onStartReplay -= onStartReplay;
	}

	void Update()
	{
		if (rewind || waiting)
		{
			return;
		}

		nextPos = mover.CalculateNewPosition(mover.lifeTime + nextPosTime);

		if (currentFloor != null)
		{
			// The playable rect is in x and z, hence the Vector2 built from position.x and
			// position.z.
			if (!currentFloorRect.Contains(new Vector2(transform.position.x, transform.position.z)))
			{
				currentFloor = null;
			}
		}

		if (currentFloor == null)
		{
			currentFloor = levelInfo.GetPlayableFloor(nextPos);
			if (currentFloor != null)
			{
				lastFloor = currentFloor;
			}
		}

		if (currentFloor != null)
		{
			currentFloorRect = currentFloor.CalculatePlayableArea();
		}
		else
		{
			Push();
		}
	}

	void Push()
	{
		if (pushToCenter)
		{
			// Pushing toward centre sets x to the sign toward x = 0 and drops z. The y offset from
			// the prediction stays, and the result is scaled to pushMagnitude.
			Vector3 direction = transform.position - nextPos;
			direction.x = Mathf.Sign(-transform.position.x);
			direction.z = 0;
			direction = direction.normalized * pushMagnitude;
			pushable.Push(direction, false);
			StartCoroutine(Wait(waitAftherPush));
		}
		else if (lastFloor != null)
		{
			Vector3 direction = transform.position - nextPos;
			// Past lastFloor.width / 2 * 4 from centre (10 for width 5), x becomes the sign toward
			// centre. z is forced non-negative.
			if (Mathf.Abs(transform.position.x) >= (lastFloor.width / 2 * 4))
			{
				direction.x = Mathf.Sign(-transform.position.x);
			}
			direction.z = Mathf.Abs(direction.z);
			direction = direction.normalized * pushMagnitude;
			pushable.Push(direction, false);
			StartCoroutine(Wait(waitAftherPush));
		}
	}

	void OnRewind()
	{
		rewind = true;
	}

	private void onStartReplay()
	{
		rewind = false;
	}

	IEnumerator Wait(float waitTime)
	{
		waiting = true;
		yield return new WaitForSeconds(waitTime);
		waiting = false;
		// After the wait, looks up the floor again at the stored prediction, so Update resumes
		// with a current rect.
		currentFloor = levelInfo.GetPlayableFloor(nextPos);
		if (currentFloor != null)
		{
			currentFloorRect = currentFloor.CalculatePlayableArea();
		}
	}
}
