/*
 * Calls Kill(false) on its IKillable once the object's z passes a threshold set beyond the level's
 * last floor each time the pool starts it.
 */
using UnityEngine;

public class DestroyPastLastArea : MonoBehaviour, IPoolable
{
	[SerializeField]
	int extraDistance = 0;

	Vector3 destroyPosition;
	LevelInfo levelInfo;
	IKillable killable;

	// Use this for initialization
	void Start()
	{
		levelInfo = LevelInfo.GetInstance();
		killable = GetComponent<IKillable>();
	}

	public void PoolAwake(bool firstTime) {
	}

    public void PoolStart(bool firstTime)
    {
		var floor = levelInfo.GetLastFloor();
		var floorTransform = floor.transform;
		// The threshold is the world point of the middle tile in the floor's row at index height.
		// For example, width 5 gives column 2, since 2.5 is floored. It is then pushed further
		// along z by extraDistance.
		destroyPosition = floorTransform.TransformPoint(floor.GetTilePosition(Mathf.FloorToInt(floor.width / 2f), floor.height));
		destroyPosition += new Vector3(0f, 0f, extraDistance);
	}

	public void PoolOnDestroy(bool realDestroy)
	{
	}

	void Update()
	{
		if (transform.position.z > destroyPosition.z)
		{
			killable.Kill(false);
		}
	}
}
