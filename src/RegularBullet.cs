/*
 * Drives a bullet along a set direction with a decelerating path timed by the Bullet's lifeTime,
 * plays a wiggle clip before expiry and kills itself through IKillable. Awake randomizes speed and
 * distance once per instance and derives totalTime, stopTime and idleTime. PoolStart captures the
 * start point that Path offsets from. Rewind clears forward, which stops both wiggle starts and
 * expiry until PoolAwake sets it again.
 */
using TaldeDex;
using UnityEngine;

[RequireComponent( typeof( Bullet ) )]
public class RegularBullet : MonoBehaviour, IPoolable, IDirectionable
{
    private const string ENEMY_HIT_SFX_EVENT = "bullet_hit";
	private const string WIGGLE_NAME = "BulletWiggle";
	private const string REVERSE_WIGGLE_NAME = "BulletWiggleReverse";
	private const float RANDOM_RNG_MIN = 0.95f;
	private const float RANDOM_RNG_MAX = 1.05f;
	private const float STOP_TO_TOTAL_TIME_PROPORTION = 0.75f;


    [SerializeField] float speed;
    [SerializeField] float distance;
    [SerializeField] GameObject noFloorFX;
    [HideInInspector] public GameObject SelfPrefab;

    Animator animator;
	Bullet bullet;
    bool forward = true;
    Vector3 mainDirection = Vector3.forward;
    Vector3 startPosition;
    //animation
    float totalTime;
    float idleTime;
    float stopTime;
    float normalizedTime;
    bool startedWiggle;
    static int bulletWiggleHash;
    static int bulletWiggleReverseHash;

    LevelInfo levelInfo;

	static RegularBullet()
	{
		bulletWiggleHash = Animator.StringToHash(WIGGLE_NAME);
		bulletWiggleReverseHash = Animator.StringToHash(REVERSE_WIGGLE_NAME);
		RemoteGameDesign.ProcessStaticParams(typeof(RegularBullet));
	}

    void Awake()
    {
		levelInfo = Singleton<LevelInfo>.GetInstance();
        animator = GetComponentInChildren<Animator>();
		bullet = GetComponent<Bullet>();
        // Rolled once per instance in Awake, so the ±5% variation carries over across pool reuse.
        speed = speed * Random.Range( RANDOM_RNG_MIN, RANDOM_RNG_MAX );
        distance = distance * Random.Range( RANDOM_RNG_MIN, RANDOM_RNG_MAX );

        // A distance of 12 at speed 4 gives totalTime 3 and stopTime 2.25.
        totalTime = Mathf.Sqrt( (3 * distance) / speed );
        stopTime = totalTime * STOP_TO_TOTAL_TIME_PROPORTION;
        foreach( AnimationClip clip in animator.runtimeAnimatorController.animationClips )
        {
            if( clip.name == WIGGLE_NAME )
            {
                // The wiggle starts so that its clip ends at totalTime.
                idleTime = totalTime - clip.length;
            }
        }
        EventDispatcher.onStartRewind += Rewind;
    }

	/// <summary>
	/// When re-enabled after the wiggle began, the object resumes in the reverse clip.
	/// </summary>
	void OnEnable()
	{
		if (startedWiggle) {
			animator.Play(bulletWiggleReverseHash);
		}
	}

    void OnDestroy()
    {
        EventDispatcher.onStartRewind -= Rewind;
    }

    void Update()
    {
        normalizedTime = animator.GetCurrentAnimatorStateInfo( 0 ).normalizedTime;
        if( bullet.lifeTime > 0 )
        {
            transform.position = Path( bullet.lifeTime );
        }
        if( bullet.lifeTime > idleTime && forward )
        {
            startedWiggle = true;
            animator.Play( bulletWiggleHash );
        }
        // Expiry is skipped while rewinding.
        if( forward && bullet.lifeTime > totalTime ) // die when you're time is up baby!
        {
            Die();
        }
    }

    #region IDirectionable
    public void SetDirection(Vector3 direction)
    {
        mainDirection = direction;
    }
    #endregion

    Vector3 Path( float t )
    {
        if( t <= stopTime )
        {
            // Displacement along mainDirection is speed*t minus speed/(2*totalTime)*t^2.55, about
            // 3.33 at t = 1 for speed 4 and totalTime 3; after stopTime the position is held.
            return (mainDirection * (speed * t - (speed / (2 * totalTime))
                * Mathf.Pow(t, 2.55f))) + startPosition;
        }
        else
        {
            return transform.position;
        }
    }

    void Die()
    {
        GetComponent<IKillable>().Kill();
        // The extra effect plays only when no playable floor lies under the bullet.
        if (noFloorFX && levelInfo.GetPlayableFloor(transform.position) == null)
        {
            Pool.Instantiate(noFloorFX, transform.position, Quaternion.identity);
        }
    }

	#region Rewind
	public void Rewind()
	{
		forward = false;
		if( gameObject.activeSelf && startedWiggle )
		{
			// Mirrors the current point, so a normalizedTime of 0.3 starts the reverse clip at
			// 0.7.
			animator.Play( bulletWiggleReverseHash, -1, 1.0f - normalizedTime );
		}
    }
    #endregion
	#region IPoolable

	public void PoolAwake( bool firstTime )
	{
		forward = true;
	}
	public void PoolOnDestroy( bool realDestroy )
	{
        // Clearing the flag here stops OnEnable from replaying the reverse clip on the next use.
        startedWiggle = false;
	}
	public void PoolStart( bool firstTime )
	{
		startPosition = transform.position;
	}
	#endregion
}
