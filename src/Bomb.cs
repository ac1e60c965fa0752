/*
 * Area damage that fires as soon as the bomb leaves the pool. It gathers colliders in a sphere,
 * keeps the active ones on the Mobs or Obstacles layer whose position lies inside a square of
 * half-size hitDistance, and damages each IDamageReceptor. It then spawns the hit fx and returns
 * itself to the pool. Damage and range come from AvatarStats through SetBackpack, chosen by
 * explosionLevel and the avatar's floydKind. SetBackpack therefore has to run before PoolStart, or
 * the values left from the previous use (zero at first) apply.
 */
using UnityEngine;
using TaldeDex;

/// <summary>
/// Bomb.
/// </summary>
public class Bomb : MonoBehaviour, IPoolable, IBackpackUser
{
	public enum ExplosionLevel
	{
		BASIC,
		HALF_POWER,
		FULL_POWER
	};

	// args
	private float hitDistance;
	private float damage; 

	// hit fx
	[SerializeField]
	private GameObject hitFxPrefab;
	
	// hit level
	[SerializeField]
	private ExplosionLevel explosionLevel;

	private bool shake;
	private float parentAlpha;

	/// <summary>
	/// The layer indices are shared by all bombs and are looked up only once, by the first Awake.
	/// </summary>
	static private int mobsLayer = 0;
	static private int obstaclesLayer = 0;
	static private bool layerInitialized = false;

	static Bomb()
	{
		RemoteGameDesign.ProcessStaticParams(typeof(Bomb));
	}

	private void Awake() {
		if (!layerInitialized)
		{
			mobsLayer = LayerMask.NameToLayer("Mobs");
			obstaclesLayer = LayerMask.NameToLayer("Obstacles");
			layerInitialized = true;
		}
	}
	
	public void PoolStart(bool firstTime) 
	{
		// OverlapSphere tests collider bounds, so the square check below also drops colliders that
		// only touch the edge: with hitDistance 2, a collider centred 2.5 away on x with radius 1
		// overlaps the sphere but is skipped.
		Collider[] colliders = Physics.OverlapSphere(transform.position, Mathf.Abs(hitDistance));
		foreach(Collider col in colliders)
		{
			// check for distance (using square shape)
			if (Mathf.Abs(col.transform.position.x - transform.position.x) > hitDistance
				|| Mathf.Abs(col.transform.position.y - transform.position.y) > hitDistance)
				continue;
			
			// check for layer
			if (!col.gameObject.activeInHierarchy || (col.gameObject.layer != mobsLayer && col.gameObject.layer != obstaclesLayer))
				continue;

			IDamageReceptor dam = col.GetComponent<IDamageReceptor>();
			if (dam != null)			
				dam.OnDamage(damage, gameObject);				
		}


		Die(true);
	}
	
	public void PoolAwake(bool firstTime) 
	{
		// Starts fully opaque; SetBackpack lowers it for avatars that are not player-controlled.
		parentAlpha = 1.0f;
	}
	
	public void PoolOnDestroy(bool realDestroy) 
	{
		
	}

	// Called by the backpack
	public void SetBackpack(AvatarBackpack backpack)
	{

		// The implicit bool is false for a null or destroyed backpack, which leaves damage, range
		// and alpha unchanged.
		if (backpack)
		{
			switch (explosionLevel)
			{
				case ExplosionLevel.BASIC:				
					damage = Singleton<AvatarStats>.GetInstance().GetBasicExplotionDamage(backpack.avatar.floydKind);
					hitDistance = Singleton<AvatarStats>.GetInstance().GetBasicExplotionRange(backpack.avatar.floydKind);
					break;
				case ExplosionLevel.HALF_POWER:
					damage = Singleton<AvatarStats>.GetInstance().GetMidShootExplotionDamage(backpack.avatar.floydKind);
					hitDistance = Singleton<AvatarStats>.GetInstance().GetMidShootExplotionRange(backpack.avatar.floydKind);
					break;
				case ExplosionLevel.FULL_POWER:
					damage = Singleton<AvatarStats>.GetInstance().GetSuperShootExplotionDamage(backpack.avatar.floydKind);	
					hitDistance = Singleton<AvatarStats>.GetInstance().GetSuperShootExplotionRange(backpack.avatar.floydKind);
					break;
			}

			// Only explosions from player-controlled avatars shake the camera; Die turns this into
			// avoidShake on the fx.
			shake = backpack.GetComponent<Avatar>().isPlayerControlled;

			bool isPlayerControlled = backpack.GetComponent<Avatar>().isPlayerControlled;
			parentAlpha = (isPlayerControlled==true ? 1.0f : Avatar.GetAlphaLevel());
		}
	}

	/// <summary>
	/// Spawns the hit fx if requested and returns the bomb to the pool.
	/// </summary>
	/// <param name="showFx">If set to <c>true</c> show fx.</param>
	private void Die(bool showFx = true)
	{
		// Call Fx
		if (showFx && hitFxPrefab)
		{
			//Instantiate hit Fx
			GameObject hitFx = Pool.Instantiate(hitFxPrefab, transform.position, transform.rotation);
			// Every sprite in the fx takes the owner's alpha, so explosions from non-player
			// avatars appear faded.
			SpriteRenderer[] sprites = hitFx.GetComponentsInChildren<SpriteRenderer> ();
			foreach(SpriteRenderer sp in sprites)
			{
				Color c = sp.color;
				c.a = parentAlpha;
				sp.color = c;
			}
			AutoShakeCamera shakeCamera = hitFx.GetComponent<AutoShakeCamera>();
			if (shakeCamera)
			{
				shakeCamera.avoidShake = (shake==false);
			}
		}
		
		// Have pass to the pool
		Pool.Destroy(gameObject);
	}
}
