/*
 * Moves a bullet in a straight line from the position captured in PoolStart along direction at
 * speed. The Bullet's lifeTime is the clock, and the bullet is killed through IKillable once speed
 * times lifeTime reaches distance.
 */
using TaldeDex;
using UnityEngine;

[RequireComponent( typeof( Bullet ) )]
public class LinealBullet : MonoBehaviour, IPoolable, IDirectionable
{
	private const string ENEMY_HIT_SFX_EVENT = "bullet_hit";

	[GameDesignParam("FLOYDS", "", Help = "Speed of the bullet")]
	public float speed;
	public float distance;
	public Vector3 direction = Vector3.forward;
	float traveledDistance;
	Vector3 startPosition;
	Bullet bullet;

	static LinealBullet()
	{
		TaldeDex.RemoteGameDesign.ProcessStaticParams(typeof(LinealBullet));
	}

	void Start()
	{
		bullet = this.GetComponent<Bullet>();
	}
	void Update()
	{
		// Position is recomputed from startPosition each frame, not accumulated; with speed 10 and
		// distance 5 the bullet dies at lifeTime 0.5.
		this.transform.position = Path(bullet.lifeTime);
		traveledDistance = speed * bullet.lifeTime;
		if (traveledDistance >= distance)
		{
			Die();
		}
	}
	Vector3 Path(float t)
	{
		return startPosition + direction * speed * t;
	}
	void Die()
	{
		this.GetComponent<IKillable>().Kill();
	}

	#region IDirectionable
	public void SetDirection(Vector3 direction)
	{
		this.direction = direction;
	}
	#endregion
	#region IDisposable
	public bool IsDisposable()
	{
		return true;
	}
	#endregion
	#region IPoolable
	public void PoolAwake(bool firstTime)
	{

	}
	public void PoolOnDestroy(bool realDestroy)
	{

	}
	public void PoolStart(bool firstTime)
	{
		startPosition = this.transform.position;
		traveledDistance = 0;
	}
	#endregion
}
