/*
 * Throws a freshly spawned item outward for duration seconds, then hands it back to its normal
 * behaviour. Init adds two SimpleMoveItem components, one for a randomized horizontal spread and
 * one for the vertical arc. While they play, it switches off child colliders, child animators and
 * ItemFall. Clear undoes all of this; it runs when the timer reaches duration, when a finisher
 * calls Finish, and when the object returns to the pool.
 */
using UnityEngine;

[RequireComponent(typeof(ItemFall))]
public class ItemBurst : MonoBehaviour, IPoolable, IFinisher
{
	[SerializeField] float duration = 0.5f;

	[SerializeField] AnimationCurve horizontalMoveCurve;
	[SerializeField] AnimationCurve verticalMoveCurve;

	[SerializeField] float horizontalMoveMagnitude = 6;
	[SerializeField] float verticalMoveMagnitude = 5;

	private SimpleMoveItem horizontalMove;
	private SimpleMoveItem verticalMove;

	ItemFall itemFall;
	bool originalItemFallEnabled;

	Collider[] colliders;
	Animator[] animators;

	bool initialized = false;
	float timer = 0f;

	void Start()
	{
		Init();
	}

	void Init()
	{
		// Start and PoolStart both call Init, so this flag keeps a first pooled use from adding
		// the move components twice. A disabled component does no burst at all.
		if (initialized || !enabled)
		{
			return;
		}

		horizontalMove = gameObject.AddComponent<SimpleMoveItem>();
		horizontalMove.duration = duration;
		horizontalMove.moveCurve = horizontalMoveCurve;
		horizontalMove.movement = new Vector3(horizontalMoveMagnitude, 0f, horizontalMoveMagnitude);
		horizontalMove.randomizeMovement = true;
		horizontalMove.Play();

		verticalMove = gameObject.AddComponent<SimpleMoveItem>();
		verticalMove.duration = duration;
		verticalMove.moveCurve = verticalMoveCurve;
		verticalMove.movement = new Vector3(0f, verticalMoveMagnitude, 0f);
		verticalMove.Play();

		// With colliders off, the item gets no trigger contacts until the burst ends.
		colliders = GetComponentsInChildren<Collider>();
		if (colliders != null)
		{
			foreach (Collider item in colliders)
			{
				item.enabled = false;
			}
		}

		animators = GetComponentsInChildren<Animator>();
		if (animators != null)
		{
			foreach (Animator item in animators)
			{
				item.enabled = false;
			} 
		}

		itemFall = GetComponent<ItemFall>();
		if (itemFall)
		{
			// The previous ItemFall state is kept so Clear restores it rather than forcing it on.
			originalItemFallEnabled = itemFall.enabled;
			itemFall.enabled = false;
		}

		initialized = true;
	}

	void Clear()
	{
		if (!initialized)
		{
			return;
		}

		initialized = false;

		Destroy (horizontalMove);
		Destroy (verticalMove);
		timer = 0f;

		if (colliders != null)
		{
			foreach (Collider item in colliders)
			{
				item.enabled = true;
			}
		}

		if (animators != null)
		{
			foreach (Animator item in animators)
			{
				item.enabled = true;
			} 
		}

        if (itemFall)
        {
            itemFall.enabled = originalItemFallEnabled;
        }
    }

	void Update()
	{
		// With duration 0.5, the burst ends on the first frame the timer reaches 0.5 seconds.
		if (initialized && timer < duration)
		{
			timer += Time.deltaTime;

			if (timer >= duration)
			{
				BurstEnd();
			}
		}
	}

	void BurstEnd()
	{
		Clear();
	}
	
	public void Finish(GameObject finisher = null)
	{
		Clear();
	}

	public void PoolAwake(bool firstTime) 
	{
	}

	public void PoolStart(bool firstTime) 
	{
		Init();
	}

	public void PoolOnDestroy(bool realDestroy) 
	{
		Clear();
	}
}
