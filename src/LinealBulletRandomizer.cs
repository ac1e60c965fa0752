/*
 * On each pool awake, rolls the LinealBullet's speed, distance and heading within inspector
 * ranges, with the minimum in x and the maximum in y.
 */
using System;
using UnityEngine;

[RequireComponent( typeof( LinealBullet ) )]
public class LinealBulletRandomizer : MonoBehaviour, IPoolable
{
    [SerializeField] Vector2 minMaxAngle;
	[SerializeField] Vector2 minMaxSpeed;
	[SerializeField] Vector2 minMaxDistance;

	#region IPoolable
	public void PoolAwake( bool firstTime )
	{
		LinealBullet bullet = GetComponent<LinealBullet>();
		bullet.speed = UnityEngine.Random.Range( minMaxSpeed.x, minMaxSpeed.y );
		bullet.distance = UnityEngine.Random.Range( minMaxDistance.x, minMaxDistance.y );

		// The angle is in degrees on the XZ plane: 0 gives +X and 90 gives (0, 0, 1), straight
		// along +Z.
		float angle = UnityEngine.Random.Range( minMaxAngle.x, minMaxAngle.y ) * Mathf.Deg2Rad;
		bullet.direction = new Vector3( Mathf.Cos( angle ), 0, Mathf.Sin( angle ) );
	}
	public void PoolOnDestroy( bool realDestroy )
	{

	}
	public void PoolStart( bool firstTime )
	{

	}
	#endregion
}
