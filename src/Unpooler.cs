/*
 * On start, removes this object's PoolHandler component if present.
 */
using UnityEngine;

public class Unpooler : MonoBehaviour
{
	void Start()
	{
		var poolHandle = GetComponent<PoolHandler>();
		if (poolHandle)
			Destroy(poolHandle);
	}
}
