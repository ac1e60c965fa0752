/*
 * Moves this object up depth levels in the hierarchy, in Awake or in Start depending on onAwake,
 * and first records its original parent and local position. Once PoolStart has run, HandleDestroy
 * reattaches the object to that parent instead of destroying it. The next PoolAwake or PoolStart
 * then detaches it again.
 */
using UnityEngine;

public class DeattachFromParent : MonoBehaviour, IPoolable, IPoolDestroyHandler {
	[SerializeField]
	int depth;
	[SerializeField]
	bool onAwake;

	Transform originalParent;
	Vector3 originalLocalPosition;
	bool deattached;
	bool pooled;

	void Awake()
	{
		if (onAwake) 
		{
			originalParent = transform.parent;
			originalLocalPosition = transform.localPosition;
			Deattach ();
		}
	}

	void Start ()
	{
		if (!onAwake)
		{
			originalParent = transform.parent;
			originalLocalPosition = transform.localPosition;
			Deattach ();
		}
	}

    public void PoolAwake(bool firstTime)
    {
		if (onAwake && !deattached)
		{
			Deattach ();
		}
	}

    public void PoolStart(bool firstTime)
    {
		pooled = true;
		
		if (!onAwake && !deattached)
		{
			Deattach ();
		}
	}

    public void PoolOnDestroy(bool realDestroy)
    {
    }

	public void HandleDestroy()
	{
		if (!pooled)
		{
			Destroy (gameObject);
		}
		else
		{
			Reattach ();
		}
	}

	void Deattach()
	{
		var levelsLeft = depth;
		// Stops early at the scene root: depth 3 with only one parent leaves the object at the
		// root.
		while (levelsLeft > 0)
		{
			if (transform.parent == null)
			{
				break;
			}
			levelsLeft--;
			transform.SetParent (transform.parent.parent);
		}
		deattached = true;
	}

	void Reattach ()
	{
		transform.SetParent (originalParent);
		// SetParent keeps the world position, so the local position is restored explicitly.
		transform.localPosition = originalLocalPosition;
		
		deattached = false;
	}
}
