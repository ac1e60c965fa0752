/*
 * Drives a bullet that slows along world +Z, wiggles before expiring, damages or is deflected by
 * what it touches, and can be replayed backwards. Start randomizes speed and distance and derives
 * the timings, and PoolStart resets the per-shot state. Update advances a local time that Rewind
 * makes run backwards, and Path reads that time, switching to a straight line once
 * CheckForReflectBullet records a deflection. When time runs below zero, Update first undoes the
 * deflection, then returns the bullet to the pool.
 */
using UnityEngine;
using TaldeDex;

public class NormalBullet : MonoBehaviour, IWakeable, IPoolable
{
	private const string ENEMY_HIT_SFX_EVENT = "bullet_hit";
	private const string SWITCH_STATE = "base";
	private const string WIGGLE_NAME = "BulletWiggle";
	private const string REVERSE_WIGGLE_NAME = "BulletWiggleReverse";
	private const float RANDOM_RNG_MIN = 0.95f;
	private const float RANDOM_RNG_MAX = 1.05f;
	private const float STOP_TO_TOTAL_TIME_PROPORTION = 0.75f;

    [SerializeField] float speed;
    [SerializeField] float distance;
    [GameDesignParam("FLOYDS", "", Help = "HP of the bullet.")]
    [SerializeField] float damage = 1;
    [SerializeField] GameObject hitFxPrefab;
    Animator animator;
    bool forward = true;
    Vector3 startPosition;
    //deflection
    Vector3 deflectionDirection;
    Vector3 deflectionPosition;
    //animation
    float totalTime;
    float idleTime;
    float stopTime;
    float deflectionTime;
    float normalizedTime;
    float time;
	bool startedWiggle;
	static int bulletWiggleHash;
	static int bulletWiggleReverseHash;

	static NormalBullet()
	{
		bulletWiggleHash = Animator.StringToHash(WIGGLE_NAME);
		bulletWiggleReverseHash = Animator.StringToHash(REVERSE_WIGGLE_NAME);
		RemoteGameDesign.ProcessStaticParams(typeof(NormalBullet));
	}
	
	[HideInInspector] public GameObject SelfPrefab;


	void OnTriggerEnter(Collider collider)
    {
        // Hits are ignored while time runs backwards.
        if (!forward)
        {
            return;
        }
        var damageAffected = CheckForDamageReceptors(collider.gameObject); //bullets can affect anything with health
        // Both checks always run, so an object that has health and a reflector takes damage and
        // also deflects the bullet, which then survives.
        var reflectAffected = CheckForReflectBullet(collider.gameObject);
		if (damageAffected || reflectAffected)
		{
			WwiseEventManager.SendSFXEvent(ENEMY_HIT_SFX_EVENT, this.gameObject, true);
			if (!reflectAffected)
			{
				Die(true);
			}
		}
    }

    bool CheckForDamageReceptors(GameObject other)
    {
        var receptors = other.GetComponents<IDamageReceptor>();
        foreach (IDamageReceptor receptor in receptors)
        {
            receptor.OnDamage(damage, this.gameObject);
        }
        return receptors.Length > 0;
    }

    bool CheckForReflectBullet(GameObject other)
    {
        var reflector = other.GetComponent<IReflector>();
        if (reflector != null && reflector.ReflectBullets())
        {
            if (reflector.RandomReflection())
            {
                // A random reflection heads back along -Z with a sideways component in [-1, 1];
                // otherwise the bullet moves away from the hit object's position.
                deflectionDirection = Vector3.back + Vector3.right * Random.Range(-1f, 1f);

            }
            else
            {
                deflectionDirection = transform.position - other.transform.position;
            }
            deflectionDirection.y = 0f;
            deflectionDirection.Normalize();
            deflectionPosition = transform.position;

            // Saves the elapsed time and restarts the clock so Path measures the deflected leg
            // from deflectionPosition; Update restores the saved time when rewinding crosses zero.
            deflectionTime = time;
            time = 0f;

            // Mirrors the sprite horizontally; Update flips it back when the deflection is undone.
            transform.localScale = new Vector3(transform.localScale.x * -1, transform.localScale.y, transform.localScale.z);
            
            return true;
        }
        return false;
    }
    void Start()
    {
        animator = GetComponentInChildren<Animator>();
        EventDispatcher.onStartRewind += Rewind;
		speed = speed * Random.Range( RANDOM_RNG_MIN, RANDOM_RNG_MAX );
		distance = distance * Random.Range( RANDOM_RNG_MIN, RANDOM_RNG_MAX );

		// Derived lifetime: distance 12 and speed 4 give sqrt(9) = 3 seconds, with motion stopping
		// at 2.25.
		totalTime = Mathf.Sqrt( (3 * distance) / speed );
        stopTime = totalTime * STOP_TO_TOTAL_TIME_PROPORTION;
		foreach( AnimationClip clip in animator.runtimeAnimatorController.animationClips )
		{
            if (clip.name == WIGGLE_NAME)
            {
                // The wiggle starts so that its clip ends at totalTime; if no clip has that name,
                // idleTime stays 0.
                idleTime = totalTime - clip.length;
            }
        }
    }

    void OnDestroy()
    {
        EventDispatcher.onStartRewind -= Rewind;
    }

    void Update()
    {
        time += Time.deltaTime * (forward ? 1 : -1);
        normalizedTime = animator.GetCurrentAnimatorStateInfo(0).normalizedTime;
        if (time > 0)
        {
            transform.position = Path(time);
        }
		if( time > idleTime && forward )
		{
            startedWiggle = true;
            animator.Play(bulletWiggleHash);
		}
        // After a deflection, time restarts at 0, so this limit then counts from the deflection.
        if (time > totalTime) // die when you're time is up baby!
        {
            Die(false);
        }
        if (time < 0)
        {
            
            // Rewound past a deflection: restore the original leg and continue rewinding it from
            // the saved time.
            if (deflectionDirection != Vector3.zero)
            {
                deflectionDirection = Vector3.zero;
                transform.localScale = new Vector3(transform.localScale.x * -1, transform.localScale.y, transform.localScale.z);
                time = deflectionTime;
            }
            else
            {
                Pool.Destroy(gameObject);
            }
        }
    }
    Vector3 Path(float t)
    {
        if (deflectionDirection != Vector3.zero)
        {
            return (deflectionDirection * speed * t) + deflectionPosition;
        }
        else
        {
            if (t <= stopTime)
            {
                // The forward offset is speed*t minus speed/(2*totalTime)*t^2.55; with speed 4 and
                // totalTime 3 it is 3.33 at t = 1 and about 3.73 at stopTime 2.25.
                return Vector3.forward * (speed * t - (speed / (2 * totalTime))
                 * Mathf.Pow(t, 2.55f)) + startPosition;
            }
            else
            {
                // Past stopTime the bullet holds still and stops colliding; PoolStart re-enables
                // the collider.
                GetComponent<Collider>().enabled = false;
                return transform.position;
            }
        }
    }

    #region DIE
    void Die(bool showFx = true)
    {
        if (showFx && hitFxPrefab)
        {
            Pool.Instantiate(hitFxPrefab, transform.position, transform.rotation);
        }
        // The bullet is deactivated and reported as asleep to EventDispatcher, not returned to the
        // pool.
        gameObject.SetActive(false);
        EventDispatcher.WakeableSleeps(this);
    }
    #endregion

    #region Rewind
    public void Rewind()
    {
        forward = false;
		if( gameObject.activeSelf && startedWiggle )
		{
            // Starts the reverse clip at the mirrored point, so a normalizedTime of 0.3 resumes at
            // 0.7.
            animator.Play( bulletWiggleReverseHash, -1, 1.0f - normalizedTime );
		}
    }
    #endregion

    #region IDisposable
    public bool IsDisposable()
    {
        return true;
    }
    #endregion

    #region IWakeable
    public void WakeUp()
    {
        gameObject.SetActive(true);
        if (startedWiggle)
        {
            animator.Play(bulletWiggleReverseHash);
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
	/// <summary>
	/// Resets the per-shot state for reuse; speed, distance and the timings keep the values set in
	/// Start, which runs once per instance.
	/// </summary>
	public void PoolStart( bool firstTime )
	{
		forward = true;
		time = 0;
		startPosition = transform.position;
		deflectionDirection = Vector3.zero;
		deflectionPosition = Vector3.zero;
		deflectionTime = 0;
        startedWiggle = false;
        GetComponent<Collider>().enabled = true;
	}
	#endregion
}
