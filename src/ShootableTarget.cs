/*
 * Announces its GameObject to EventDispatcher as a shootable when the pool starts it, and as
 * destroyed when it is returned.
 */
using UnityEngine;

public class ShootableTarget : MonoBehaviour, IPoolable {
	
	#region Pooling
	
	public void PoolAwake(bool firstTime)
	{
		
	}
	
	public void PoolStart(bool firstTime)
	{
		EventDispatcher.ShootableSpawned(gameObject);
	}
	
	public void PoolOnDestroy(bool realDestroy)
	{
		EventDispatcher.ShootableDestroyed(gameObject);
	}
	
	#endregion
}
