/*
 * Moves a bullet along direction at speed while swaying along world X and pulsing its scale, both
 * as sines of the Bullet's lifeTime. It kills the bullet through IKillable when speed times
 * lifeTime reaches distance. PoolStart captures the start point; Rewind and OnEnable jump to an
 * IdleReverse state when the animator has one.
 */
using UnityEngine;

[RequireComponent( typeof( Bullet ) )]
public class SenoidalBullet : MonoBehaviour, IPoolable, IDirectionable
{
    public float speed = 0;
    public float distance = 0;
    public Vector3 direction = Vector3.forward;
    public float sideMovementAmplitude;
    public float sideMovementFrequency;
    public float scaleAmplitude;
    public float scaleFrequency;

    float traveledDistance = 0;
    Vector3 startPosition;
    Animator animator;
	Bullet bullet;
	float deflectionTime;
	static int idleReverse;

	static SenoidalBullet()
	{
		idleReverse = Animator.StringToHash( "IdleReverse" );
		TaldeDex.RemoteGameDesign.ProcessStaticParams( typeof( SenoidalBullet ) );
	}

	void Start()
	{
		animator = GetComponentInChildren<Animator>();
		bullet = GetComponentInChildren<Bullet>();
		EventDispatcher.onStartRewind += Rewind;
	}
	void OnDestroy()
	{
		EventDispatcher.onStartRewind -= Rewind;
	}
	void Update()
    {
		transform.position = Path( bullet.lifeTime );
        traveledDistance = speed * bullet.lifeTime;

        // Scale swings between 1 - scaleAmplitude and 1 + scaleAmplitude, for example 0.8 to 1.2
        // for 0.2; a frequency of 1 gives a 2-second cycle.
        float scaleFactor = Mathf.Sin( bullet.lifeTime * Mathf.PI * scaleFrequency ) * scaleAmplitude + 1;
        transform.localScale = Vector3.one * scaleFactor;

        // With the default distance of 0, this is true on the first frame.
        if ( traveledDistance >= distance )
        {
            Die();
        }
    }

    Vector3 Path(float t)
    {
        // The sway is along world X, not perpendicular to direction, so a bullet heading along X
        // only surges back and forth along its path.
        float x = Mathf.Sin(t * Mathf.PI * sideMovementFrequency) * sideMovementAmplitude;
        return startPosition + direction * speed * t + Vector3.right * x;
    }

    #region IDirecionable
    public void SetDirection(Vector3 direction)
    {
        this.direction = direction;
    }
    #endregion

    void Die()
    {
        GetComponent<IKillable>().Kill();
    }

	#region Rewind
	public void Rewind()
	{
		if( gameObject.activeInHierarchy && animator && animator.HasState( 0, idleReverse ) )
		{
			// Starts the reverse state at the mirrored point of the current one, so 0.3 becomes
			// 0.7.
			animator.Play( idleReverse, -1, 1.0f - animator.GetCurrentAnimatorStateInfo( 0 ).normalizedTime );
		}
	}
	public void OnEnable()
	{
		if( animator && animator.HasState( 0, idleReverse ) )
		{
			animator.Play( idleReverse, -1, 1.0f - animator.GetCurrentAnimatorStateInfo( 0 ).normalizedTime );
		}
	}
	#endregion
	#region IPoolable
	public void PoolAwake( bool firstTime )
	{

	}
	public void PoolOnDestroy( bool realDestroy )
	{

	}
	public void PoolStart( bool firstTime )
	{
		startPosition = transform.position;
		traveledDistance = 0;
	}
	#endregion
}
