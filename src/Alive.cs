/*
 * Tracks an entity's health, applies incoming hits and kills the entity when health reaches zero,
 * then plays a sound, reports kill stats and runs its finishers. Replay is called from the global
 * replay event and from PoolAwake. It resets health, optionally scaled by level difficulty, and
 * arms the component. Rewind disarms it, so hits are ignored while time runs backwards. Update
 * only regenerates health, and it switches itself off when autoHeal is zero or below.
 */
using UnityEngine;
using TaldeDex;

[RequireComponent(typeof(IKillable))]
public class Alive : MonoBehaviour, IDamageReceptor , IPoolable{

	private const string HIT_SFX_EVENT = "entity_hit";
    private const string DESTROY_SFX_EVENT = "entity_destroy";
    
    [GameDesignParam("MOBS", Help="Health points of the entity.")]
	public float life;

    [SerializeField]
    private bool applyDificultyModifier = false;

	public float autoHeal = 0f;

	private float originalLife;
	private float currentLife;
	
	private bool killed = false;
	
	private bool forward;
	
	private Animator animator;
	private IKillable killable;

	private LevelInfo info;

	[GameDesignParam("MOBS", Help="How much the difficult increases between levels.")]
	private static int difficultyMultiplierIncrement = 1;

	[SerializeField]
	private Animator overrideAnimator;

	/// <summary>
	/// Dealer of the last hit that counted. Another hit from the same dealer is ignored until a
	/// different dealer hits, and PoolOnDestroy clears it for the next reuse.
	/// </summary>
	private GameObject _lastDealer;

	static Alive(){
		// A static constructor runs once, before any instance exists, so the static fields are
		// handed to RemoteGameDesign before an instance reads difficultyMultiplierIncrement.
		RemoteGameDesign.ProcessStaticParams( typeof(Alive) );
	}

	public GameObject lastDealer {
		get { return _lastDealer; }
	}

	public void PoolAwake(bool firstTime){
		if( firstTime ){
			// On the first pooling the inspector value is saved. Each later reuse restores it,
			// which undoes any SetLife change made during the previous life.
			originalLife = life;
		}else {
			life = originalLife;
		}
		
        Replay();
	}
	
	public void PoolStart (bool firstTime){}

	public void PoolOnDestroy(bool realDestroy){
        _lastDealer = null;
	}
	
	void Awake(){
		if( overrideAnimator ) {
			animator = overrideAnimator;
		} else {
			animator = GetComponentInChildren<Animator>();
		}
		killable = GetComponent<IKillable>();
		info = Singleton<LevelInfo>.GetInstance();
	}
	
	void Start(){
		EventDispatcher.onStartRewind 	+= Rewind;
		EventDispatcher.onStartReplay 	+= Replay;
	}
	
	void OnDestroy(){
		EventDispatcher.onStartRewind 	-= Rewind;
		EventDispatcher.onStartReplay 	-= Replay;
	}
	
	void Replay(){
		
		// Example: life 10, difficulty 2 and increment 1 give 10 * (2*1 + 1) = 30. AddLife
		// clamps to life, auto-heal clamps to this scaled value.
		currentLife = life * (applyDificultyModifier ? (info.GetDifficulty()*difficultyMultiplierIncrement + 1) : 1);

		forward = true;
		// Re-enabling lets Update run auto-heal again after a Rewind or after Update switched
		// itself off.
		enabled = true;
		killed  = false;
	}
	
	void Rewind(){
	
		forward = false;
		// Disabling stops auto-heal during the rewind, and forward = false makes OnDamage ignore
		// every hit.
		enabled = false;
	}
	
	void Update(){
		if( autoHeal > 0f ) {
			// Uses the same scaling as Replay, so healing tops out at the scaled starting health.
			float maxLife = life * (applyDificultyModifier ? (info.GetDifficulty()*difficultyMultiplierIncrement + 1) : 1);
			currentLife = Mathf.Clamp(currentLife + autoHeal * Time.deltaTime, 0f , maxLife);
			
		} else {
			enabled =false;
		}
	}

	/// <summary>
	/// Subclasses can change the amount before calling this one, as EndBallAlive does. Example:
	/// currentLife 3 and a hit of 1 from a new dealer leaves 2 and fires the Hit trigger. A later
	/// hit that drops it to 0 or below runs the kill path.
	/// </summary>
	public virtual void OnDamage(float damage, GameObject dealer){
		if( !forward 						// Not in forward mode
				|| Singleton<DeathTimer>.GetInstance().GetTimeLeft() <= 0f		// Died to much time ago
				|| lastDealer == dealer) {		// Not a collision with a new dealer
			return;
		}

		WwiseEventManager.SendSFXEvent( HIT_SFX_EVENT, gameObject, true);
		_lastDealer = dealer;
		currentLife -= damage;
		if(animator){
			animator.SetTrigger(hitHash);
		}
		
		// killed keeps the kill, sound, stats and finishers to a single run when another dealer
		// hits an entity whose health is already at or below zero.
		if( currentLife <= 0f && !killed ){
			killed = true;
			killable.Kill(true);
			WwiseEventManager.SendSFXEvent( DESTROY_SFX_EVENT, gameObject, true);

            CheckForKilledForAchievement(dealer);

            // Calls the finishers of the entity
            foreach( IFinisher finisher in GetComponents<IFinisher>() ){
                finisher.Finish(null);
            }
        }
	}

	/// <summary>
	/// A Mob on this object runs its own achievement check first. If the dealer is a charged-shot
	/// Bullet whose backpack's Avatar is player controlled, KilledWithChargedShot is raised with
	/// the EntityInfo ID, or with the object name when there is no EntityInfo.
	/// </summary>
	void CheckForKilledForAchievement(GameObject dealer) {
        Mob mobScript = GetComponent<Mob>();
        if(mobScript != null) {
            mobScript.CheckInformKilledForAchievement();
        }

        if(dealer == null) {
            return;
        }

        // Notifies the stats that a monster has been killed with a charged shot
        Bullet bulletScript = dealer.GetComponent<Bullet>();
        if(bulletScript != null
                && bulletScript.backpack != null
                && bulletScript.backpack.GetComponent<Avatar>().isPlayerControlled
                && bulletScript.IsChargedShot()) {
            string entityID = string.Empty;
            if(GetComponent<EntityInfo>() != null ) {
                entityID = GetComponent<EntityInfo>().GetID();
            }
            else {
                entityID = gameObject.name;
            }
            EventDispatcher.KilledWithChargedShot(entityID);
        }
    }
    
    public float GetCurrentLife(){
    	return currentLife;
    }
    
    public float AddLife(float amount){
    	// Returns the new value, kept between 0 and the unscaled life.
    	return currentLife = Mathf.Clamp(currentLife + amount, 0f, life);
    }
    
    public void ResetLife(){
    	currentLife = life;
    }

    public void SetLife(float amount) {
        // Sets both the base and the current value. PoolAwake restores the saved original on the
        // next reuse.
        life = amount;
        currentLife = life;
    }

    /// <summary>
    /// Hashed once for all instances, so SetTrigger does no string lookup per hit.
    /// </summary>
    private static int hitHash = Animator.StringToHash("Hit");
}
