/*
 * A pooled projectile whose lifeTime counts up each frame, counts down after a rewind, and returns
 * it to the pool once it drops below zero. On contact it damages IDamageReceptors, using
 * AvatarStats damage for its charge level and the backpack avatar's floydKind. It can also bounce
 * off an IReflector by spawning a reflected bullet that inherits the backpack. Kill spawns hit or
 * timeout fx, runs each IFinisher, deactivates the object and reports it as sleeping. WakeUp
 * reactivates it.
 */
using UnityEngine;
using TaldeDex;

public class Bullet : MonoBehaviour, IKillable, IPoolable, IWakeable, IBackpackUser
{
	// audio event constants
	private const string BULLET_BOUNCE_SFX_EVENT = "bullet_bounce";
	private const string ENEMY_HIT_SFX_EVENT = "bullet_hit";

	[SerializeField]
	private bool dealDamage = true;
	[SerializeField]
	private bool reflect = true;
	[SerializeField]
	private bool alwaysSpawnFX = false;
	[SerializeField]
	private bool dieOnHit = true;
	[SerializeField]
	private bool isDisposable = true;

	[SerializeField]
	private bool isMidCharge;
	
	[SerializeField]
	private bool isFullCharge;

	[SerializeField]
	private GameObject hitFxPrefab;
	[SerializeField]
	private GameObject timeoutFxPrefab;
	[SerializeField]
	private GameObject reflectedBullet;

	private float damage;
	private bool dead = false;
	private BulletLife bulletLife;
	private bool forward = true;

	public float lifeTime { get; set; }

	public AvatarBackpack backpack {get; private set;}

	[SerializeField]
	private string soundSwitchState = "base";

	void Awake()
	{
		bulletLife = GetComponent<BulletLife>();
	}

	void Start()
	{
		EventDispatcher.onStartRewind += OnRewind;
	}

	void OnDestroy()
	{
		EventDispatcher.onStartRewind -= OnRewind;
	}

	void Update()
	{
		// Counting down mirrors the elapsed time: a bullet rewound after 1.2 s goes below zero
		// about 1.2 s later and is pooled.
		lifeTime += Time.deltaTime * (forward ? 1 : -1);
		
		if (lifeTime < 0)
			Pool.Destroy(gameObject);
	}

	void OnTriggerEnter(Collider collider)
	{
		if (!forward)
			return;

		// Both checks always run, so one contact can both damage and reflect.
		bool killableManage = CheckForDamageReceptors(collider.gameObject);
		bool reflectedManage = CheckForReflectBullet(collider.gameObject);

		if (killableManage || reflectedManage) {
			// The hit sound is sent only when soundSwitchState is non-empty.
			if (!string.IsNullOrEmpty(this.soundSwitchState)) {
				WwiseEventManager.SendSFXEvent(ENEMY_HIT_SFX_EVENT, gameObject, true);
			}
		}

		// Lets BulletLife charge the target's life against the bullet's own health.
		if (killableManage && bulletLife)
			bulletLife.OnDamageDealt(collider.gameObject);
		
		// A bullet with dieOnHit off pierces through. A reflected bullet is always removed, with
		// timeout fx unless alwaysSpawnFX is set.
		if (killableManage && dieOnHit)	
			Kill(true);
		else if (reflectedManage)
			Kill(false);
	}
	
	private bool CheckForDamageReceptors(GameObject other)
	{
		IDamageReceptor[] dam = other.GetComponents<IDamageReceptor>();

		if (dealDamage) 
		{
			if(IsChargedShot())
			{
				// Damage is read from backpack.avatar, so a damaging bullet needs its backpack set
				// before it hits anything.
				this.damage = isMidCharge == true ? Singleton<AvatarStats>.GetInstance().GetMidShootDamage(backpack.avatar.floydKind) :	
								Singleton<AvatarStats>.GetInstance().GetSuperShootDamage(backpack.avatar.floydKind);													

			}else{
				this.damage = Singleton<AvatarStats>.GetInstance().GetDamage(backpack.avatar.floydKind);
			}
			
			foreach (IDamageReceptor d in dam)
				d.OnDamage(this.damage, gameObject);
		}

		// Returns true whenever the target has receptors, even with dealDamage off, so the sound
		// and dieOnHit still apply.
		return (dam.Length > 0);
	}

	private bool CheckForReflectBullet(GameObject other)
	{
		if (!reflect)
			return false;

		IReflector refl = other.GetComponent<IReflector>();
		
		if (refl != null && refl.ReflectBullets())
		{
			ReflectBullet(refl, other);
			
			// play sound for reflect
			WwiseEventManager.SendSFXEvent(BULLET_BOUNCE_SFX_EVENT, gameObject, true);

			return true;
		}

		return false;
	}

	private void OnRewind()
	{
		// A rewinding bullet collides with nothing; PoolAwake turns the collider back on.
		GetComponent<Collider>().enabled = false;
		forward = false;
	}

	private void ReflectBullet(IReflector reflector, GameObject other)
	{
		if (reflectedBullet == null)
			return;
	
		GameObject newBullet = Pool.Instantiate(reflectedBullet);
		newBullet.transform.position = transform.position;
		
		Bullet newBulletComp = newBullet.GetComponent<Bullet>();
		
		Vector3 direction;
		
		// With random reflection, a roll of 0.5 gives (0.5, 0, -1), which normalizes to about
		// (0.447, 0, -0.894). Otherwise the bullet points away from the reflector's position.
		if (reflector.RandomReflection())
			direction = Vector3.back + Vector3.right * Random.Range(-1f, 1f);
		else
			direction = transform.position - other.transform.position;
			
		direction.Normalize();

		//looking for IDirectionables
		IDirectionable[] directionables = newBulletComp.GetComponents<IDirectionable>();
		foreach(IDirectionable dir in directionables)
		{
			dir.SetDirection(direction);
		}
		
		IBackpackUser[] backpackUsers = newBulletComp.GetComponents<IBackpackUser> ();
		foreach(IBackpackUser u in backpackUsers)
			u.SetBackpack(backpack);
	}

	public void SetBackpack(AvatarBackpack avatar_backpack)
	{
		backpack = avatar_backpack;
	}
	
	public void Kill(bool killedByDamage)
	{
		// Kill can be reached from several paths, but only the first call acts until PoolAwake
		// clears the flag.
		if (dead)
			return;
		dead = true;
		
		//Show Explosion
		GameObject fxPrefab = killedByDamage || alwaysSpawnFX ? hitFxPrefab : timeoutFxPrefab;
		if (fxPrefab)
		{
			GameObject fx = Pool.Instantiate(fxPrefab, transform.position, transform.rotation);
			IBackpackUser[] backpackUsers = fx.GetComponents<IBackpackUser> ();
			foreach(IBackpackUser u in backpackUsers)
				u.SetBackpack(backpack);
		}
		
		//Execute custom logic
		IFinisher[] finishers = GetComponents<IFinisher>();
		foreach (IFinisher fin in finishers)
			fin.Finish();
		
		//Deactivate, should be poolable
		gameObject.SetActive(false);
		EventDispatcher.WakeableSleeps(this);
	}

	public void PoolAwake(bool firstTime)
	{
		lifeTime = 0;
		forward = true;
		dead = false;
		GetComponent<Collider>().enabled = true;
	}
	
	public void PoolStart(bool firstTime)
	{
		// Equals(null) catches a destroyed backpack. Bullets from non-player avatars are drawn
		// with Avatar.GetAlphaLevel.
		if (this.backpack != null && !this.backpack.Equals(null) && this.backpack.avatar != null) {
			SpriteRenderer rend = GetComponentInChildren<SpriteRenderer>();

			if (rend != null) {
				Color c = rend.color;
				c.a = this.backpack.avatar.isPlayerControlled ? 1 : Avatar.GetAlphaLevel();
				rend.color = c;
			}
		}
	}
	
	public void PoolOnDestroy(bool realDestroy)
	{
	}

	public bool IsDisposable()
	{
		return isDisposable;
	}

	public void WakeUp()
	{
		this.gameObject.SetActive(true);
	}

	public bool IsChargedShot()
	{
		return this.isMidCharge || this.isFullCharge;
	}
}
