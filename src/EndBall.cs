/*
 * Drives the level's end portal: its size, the camera shake and the buzz sound follow the health
 * held by the attached Alive component, and killing it pulls the player avatar in and starts the
 * level transition. The floor switch calls Activate and Deactivate, which toggle the collider, the
 * activate animator flag and the auto-heal rate. Kill sets the dead flag; after that, Update only
 * tracks the dying animation, and Activate, Deactivate and further Kill calls do nothing.
 * EndBallAnimation calls ThrowAvatar, which spawns the transition background and, after
 * avatarDelay, the dummy avatar that receives it. Replay start calls Clear to return the ball to
 * the idle, deactivated state.
 */
using UnityEngine;
using System.Collections;

[RequireComponent(typeof(Alive))]
public class EndBall : MonoBehaviour, IKillable, IPoolable 
{
	static int dieHash = Animator.StringToHash("Die");
	static int dyingHash = Animator.StringToHash("Dying");
	static int deactivatedHash = Animator.StringToHash("Deactivated");
	static int activateHash = Animator.StringToHash("Activate");
	static int lifeAtMaxHash = Animator.StringToHash("LifeAtMaximum");
	
	private const string TYPE_GROUP = "entity_type";
	private const string ENDBALL_TYPE = "endball";
	
	private const string PORTAL_BUZZ_RTPC = "endball_health";
	
	private const string ENDBALL_BUZZ_SFX_EVENT = "endball_buzz";	
	private const string ENDBALL_BUZZ_STOP_SFX_EVENT = "endball_buzz_stop";
	
	
	[SerializeField] float deactivatedAutoHealMultiplier;
	[SerializeField] float maxScale;
	[SerializeField] float avatarDelay;
	[SerializeField] GameObject dummyAvatar;
	[SerializeField] GameObject transitionBackground;
	[SerializeField] Transform dummyAvatarPoint;
	
	Alive alive;
	Animator animator;
	CameraManager cameraManager;
	Collider ownCollider;
	
	GameObject currentBackground;
	GameObject currentAvatarDummy;
	
	float initialAutoHeal;
	
	bool dead = false;
	
	void OnDrawGizmos()
	{
		Gizmos.color = Color.blue;
	}
	
	void Awake()
	{
		AkSoundEngine.SetSwitch(TYPE_GROUP, ENDBALL_TYPE, gameObject);
		alive = GetComponent<Alive>();
		animator = GetComponentInChildren<Animator>();
		cameraManager = Singleton<CameraManager>.GetInstance();
		ownCollider = GetComponent<Collider>();
		
		// The collider stays off until Activate, so the ball takes no collisions before the switch
		// is pressed.
		ownCollider.enabled = false;
		
		// Stored so Activate can restore the full rate, while Deactivate and Clear scale it by
		// deactivatedAutoHealMultiplier.
		initialAutoHeal = alive.autoHeal;
		
		EventDispatcher.onStartReplay += Clear;
	}
	
	void OnDestroy()
	{
		EventDispatcher.onStartReplay -= Clear;
	}
	
	void Clear()
	{
		dead = false;
		alive.autoHeal = initialAutoHeal * deactivatedAutoHealMultiplier;
		if (animator.isInitialized) 
		{
			animator.SetBool(lifeAtMaxHash, true);
		}
		ownCollider.enabled = false;
		transform.localScale = Vector3.one;
	}
	
	public void PoolStart(bool firstTime)
	{
		
	}
	
	public void PoolOnDestroy(bool realDestroy) 
	{
		// The Equals(null) check also catches an Animator whose native object was destroyed while
		// the C# reference remains.
		if(animator != null && !animator.Equals(null))
		{
			if (animator.isInitialized) 
			{
				animator.ResetTrigger(activateHash);
				animator.Play(deactivatedHash);
				// Forces an immediate evaluation so the deactivated state is applied now rather
				// than on the next frame.
				animator.Update(Time.deltaTime);
			}
		}
	}
	
	public void PoolAwake(bool firstTime)
	{
	}
	
	void Update()
	{
		if (!dead) 
		{
			// Fraction of full health: 1 when full and 0 when empty.
			float life = alive.GetCurrentLife()/alive.life;
			// Scale grows as health drops: with maxScale 3 and half health, 3 - 2 * 0.5 = 2. Full
			// health gives 1 and empty gives maxScale.
			float lastMaxScale = maxScale - (maxScale - 1) * life;
			// Shake is 1 minus the health fraction, but zero whenever the Alive component is
			// disabled.
			float shakingWeight = (alive.enabled) ? (1f - life) : (0f);
			
			animator.SetBool(lifeAtMaxHash, life == 1);
			
			// shake camera
			cameraManager.SetShakingWeight(shakingWeight);
			
			// update buzz FX
			AkSoundEngine.SetRTPCValue(PORTAL_BUZZ_RTPC, shakingWeight * 100);

			// update scale
			Vector3 newScale = Vector3.one * lastMaxScale;
			// Depth stays at 1 so only x and y grow.
			newScale.z = 1;
			transform.localScale = newScale;
			
		}
		else if (animator.GetCurrentAnimatorStateInfo (1).shortNameHash == dyingHash) 
		{
			// After death, shake fades with the dying state on animator layer 1. The weight is 1 -
			// 2t, so at normalized time 0.25 it is 0.5, and it reaches 0 halfway through the
			// state.
			float inverseTimeBlend = animator.GetCurrentAnimatorStateInfo(1).normalizedTime * 2;
			
			cameraManager.SetShakingWeight(1f - inverseTimeBlend);
		}
	}
	
	public void Activate()
	{
		if (!dead) 
		{
			WwiseEventManager.SendSFXEvent(ENDBALL_BUZZ_SFX_EVENT, gameObject, true);
			alive.autoHeal = initialAutoHeal;
			animator.SetBool(activateHash, true);
			ownCollider.enabled = true;
		}
	}
	
	public void Deactivate()
	{
		if (!dead) 
		{
			WwiseEventManager.SendSFXEvent(ENDBALL_BUZZ_STOP_SFX_EVENT, gameObject, true);
			alive.autoHeal = initialAutoHeal * deactivatedAutoHealMultiplier;
			animator.SetBool(activateHash, false);
			ownCollider.enabled = false;
		}
	}
	
	public void Kill (bool killedByDamage)
	{
		// Returns early if already dead or if the player-controlled avatar is dead, so the ending
		// fires at most once between Clear calls and only for a living player.
		if (dead || !Avatar.GetInputControlledAvatar().isAlive)
		{
			return;
		}
		
		Avatar.GetInputControlledAvatar().BeSucked(transform.position, true);
		
		// Snaps to the largest scale regardless of health, because Update stops resizing once dead
		// is set.
		Vector3 lastScale = Vector3.one * maxScale;
		lastScale.z = 1;
		transform.localScale = lastScale;
		
		dead = true;
		
		animator.SetBool(activateHash, false);
		
		animator.SetTrigger(dieHash);
		WwiseEventManager.SendSFXEvent(ENDBALL_BUZZ_STOP_SFX_EVENT, gameObject, true);
		
		// Listeners such as NewDiscoveryTagSpawner react to this event.
		EventDispatcher.EndBallKilled();
	}
	
	public void ThrowAvatar()
	{
		// The background is spawned first so SpawnAvatar can hand it to the dummy after the delay.
		currentBackground = Pool.Instantiate (transitionBackground, dummyAvatarPoint.position, Quaternion.identity);
		
		StartCoroutine(SpawnAvatar(avatarDelay));
	}
	
	IEnumerator SpawnAvatar (float delay)
	{	
		CameraManager cameraManager = Singleton<CameraManager>.GetInstance();
		
		cameraManager.SlowDownSpeed(2f, 4f);
		
		yield return new WaitForSeconds (delay);
		
		Singleton<UIWidgetMaker>.GetInstance().MakeLvlTransitionScreen ();
					
		currentAvatarDummy = Pool.Instantiate (dummyAvatar, dummyAvatarPoint.position, Quaternion.identity);
		// The dummy keeps a reference to the background spawned with it.
		currentAvatarDummy.GetComponent<EndLevelDummy>().background = currentBackground;
		
		cameraManager.FollowDummyAvatar();
	}
}
