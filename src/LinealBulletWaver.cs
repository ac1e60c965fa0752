/*
 * On pool awake, sets the LinealBullet heading from a sine of game time, so bullets fired over
 * time sweep between the two angles.
 */
using UnityEngine;

public class LinealBulletWaver : MonoBehaviour, IPoolable
{
    [SerializeField] Vector2 minMaxAngle;
    [SerializeField] float angleSpeed;

	#region IPoolable
	public void PoolAwake( bool firstTime )
	{
		LinealBullet bullet = GetComponent<LinealBullet>();
		// Maps the sine into 0..1; with angleSpeed 1 the sweep repeats every 2 seconds.
		float sin = (Mathf.Sin( Time.time * angleSpeed * Mathf.PI ) / 2f + 0.5f);
		float angle = (sin * (minMaxAngle.y - minMaxAngle.x) + minMaxAngle.x) *
			Mathf.Deg2Rad;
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
