/*
 * Moves a bullet at constant speed, then decelerates it to a stop and holds it still until it dies
 * through IKillable, all timed by the Bullet's lifeTime. Update switches the sprite animator to
 * the fall clip when the slowdown begins. PoolAwake and PoolOnDestroy tie Rewind to the rewind
 * event, which plays the animator backwards.
 */
using UnityEngine;

[RequireComponent( typeof( Bullet ) )]
public class StandardBullet : MonoBehaviour, IPoolable, IDirectionable
{
	private const string ENEMY_HIT_SFX_EVENT = "bullet_hit";

    public float speed;
	public float distance;
    [SerializeField] float fallTime;
    [SerializeField] float staticTime;
    bool startFalling;
    float traveledDistance;
    Vector3 startPosition;
    public Vector3 direction = Vector3.forward;
    Bullet bullet;
	SpriteSimpleAnimator animator;
	static int fallHash;
	static int idleHash;

	static StandardBullet()
	{
		fallHash = Animator.StringToHash("fall");
		idleHash = Animator.StringToHash("idle");
		TaldeDex.RemoteGameDesign.ProcessStaticParams(typeof(StandardBullet));
	}

	void Awake()
	{
		animator = GetComponentInChildren<SpriteSimpleAnimator>();
		bullet = GetComponent<Bullet>();
	}
	void Update()
	{
		this.transform.position = Path(bullet.lifeTime);
		traveledDistance = speed * bullet.lifeTime;
		// The threshold is speed*(distance/speed - fallTime), so the fall clip starts at the same
		// lifetime at which Path begins slowing.
		if (!startFalling && traveledDistance >= (distance / speed - fallTime) * speed)
		{
			startFalling = true;
			animator.Play(fallHash, false);
		}
		if (traveledDistance >= distance)
		{
			Die();
		}
	}

	Vector3 Path(float t)
	{
		// Holds a time in seconds: the lifetime at which Update calls Die.
		float staticDistance = distance / speed;
		float fallStart = staticDistance - fallTime;
		float staticFallTime = fallTime - staticTime;
		if (t < fallStart)
		{
			//normal speed
			return startPosition + direction * speed * t;
		}
		else if (t - fallStart < staticFallTime)
		{
			//in
			Vector3 staticPosition = startPosition + direction * speed * fallStart;
			// Decelerates linearly from speed to zero over staticFallTime. For example, speed 10,
			// distance 20, fallTime 0.5 and staticTime 0.2 give fallStart 1.5 and staticFallTime
			// 0.3, so the bullet covers 15, slides 1.5 more to 16.5, and rests there until it dies
			// at lifeTime 2.
			float distance = (-speed / (2 * staticFallTime)) * Mathf.Pow(t - fallStart, 2)
				+ speed * (t - fallStart);
			return staticPosition + direction * distance;
		}
		else
		{
			//static
			Vector3 staticPosition = startPosition + direction * speed * fallStart;
			float distance = (-speed / (2 * staticFallTime)) * Mathf.Pow(staticFallTime, 2)
				+ speed * staticFallTime;
			return staticPosition + direction * distance;
		}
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
	void Rewind()
	{
		animator.speed = -1;
		// Restarts the fall clip only if the animator has stopped.
		if( animator.isStopped )
		{
			animator.Play(fallHash, false);
		}
	}
	public void PoolAwake(bool firstTime)
	{
		EventDispatcher.onStartRewind += Rewind;
	}
	public void PoolOnDestroy(bool realDestroy)
	{
		EventDispatcher.onStartRewind -= Rewind;
	}
	public void PoolStart(bool firstTime)
	{
		startPosition = this.transform.position;
		traveledDistance = 0;
		startFalling = false;
		animator.speed = 1;
		animator.Play(idleHash, false);
	}
	#endregion
}
