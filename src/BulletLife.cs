/*
 * Gives a bullet a health pool that each damaged Alive target drains by its own life. When the
 * pool reaches zero, it spawns die fx using the owner's alpha and shake setting and returns the
 * bullet to the pool. With life 6, targets of life 4 and then 3 take it to 2 and then -1, so it
 * dies on the second hit. PoolStart refills it on each use.
 */
using UnityEngine;
using TaldeDex;

[RequireComponent(typeof(Collider))]
public class BulletLife : MonoBehaviour, IPoolable, IBackpackUser
{
	[GameDesignParam("FLOYDS", "", Help = "Health of the bullet. How much enemies will kill before it dissapears.")]
	[SerializeField]
	private float life = 6;
	
	[SerializeField]
	private GameObject dieFxPrefab;

	private bool shake;
	private float parentAlpha;
	private float currentLife;

	public void PoolStart(bool firstTime)
	{
		currentLife = life;
	}
	
	public void PoolAwake(bool firstTime)
	{
	}
	
	public void PoolOnDestroy(bool realDestroy)
	{
	}
	
	public void OnDamageDealt(GameObject dealer)
	{
		Alive alive = dealer.GetComponent<Alive>();
		if (alive)
		{
			currentLife -= alive.life;
			
			if (currentLife <= 0)			
				Die();
		}
	}

	public void SetBackpack(AvatarBackpack backpack)
	{
		if (backpack)
		{
			shake = backpack.GetComponent<Avatar>().isPlayerControlled;
			parentAlpha = backpack.GetComponent<Avatar>().isPlayerControlled ? 1.0f : Avatar.GetAlphaLevel();
		}
	}

	private void Die()
	{
		//Show DieFX
		if (dieFxPrefab)
		{
			GameObject fx = Pool.Instantiate(dieFxPrefab, transform.position, transform.rotation);
			SpriteRenderer[] sprites = fx.GetComponentsInChildren<SpriteRenderer> ();
			foreach(SpriteRenderer sp in sprites)
			{
				Color c = sp.color;
				c.a = parentAlpha;
				sp.color = c;
			}
			AutoShakeCamera shakeCamera = fx.GetComponent<AutoShakeCamera>();
			if (shakeCamera)
			{
				// Camera shake is suppressed for bullets of non-player avatars.
				shakeCamera.avoidShake = (shake==false);
			}
		}
		
		//Destroy pooled object
		Pool.Destroy(gameObject);
	}
}
