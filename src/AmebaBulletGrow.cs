/*
 * A pooled bullet that grows and slows each time it touches another bullet from the same backpack,
 * and logs the lifeTime of each hit. During a rewind its lifeTime runs backwards, and each logged
 * hit is undone in reverse order as lifeTime drops below it. A hit past growMax, or outliving
 * lifetime, kills it and bursts it into four diagonal bean bullets that share the backpack. While
 * alive it registers itself in the backpack under BigAmeba and erases that entry when it bursts.
 * PoolAwake resets size and hit history, and PoolStart resets flags and speed.
 */
using UnityEngine;
using TaldeDex;
using System;
using System.Collections.Generic;

public class AmebaBulletGrow : MonoBehaviour, IPoolable, IDirectionable, IFinisher
{
	[SerializeField]
	private float speed;
	
	[SerializeField]
	private float lifetime;
	
	[SerializeField]
	private GameObject amebaBeansBullet;
	
	[SerializeField]
	private int growMax;
	
	[SerializeField]
	private float reductionSpeedOnHit;
	
	[SerializeField]
	private float sizeGrowOnHit;
	
	private float initialSpeed;
	private Vector3 initialSize;
	private Vector3 initialPos;
	
	private float sizeDecrease;
	private float augmentOnHit;
	private Vector3 deflectionDirection;
	private float deflectionTime;
	private bool exploted;
	
	private Bullet bullet;

	static AmebaBulletGrow()
	{
		RemoteGameDesign.ProcessStaticParams(typeof(AmebaBulletGrow));
	}
	
	void Start()
	{
		bullet = GetComponent<Bullet>();

		EventDispatcher.onStartRewind += Rewind;

		initialSpeed = speed;
		initialSize = transform.localScale;
		
		// Turns the percentage into a multiplier: 20 becomes 0.8, and augmentOnHit is its inverse,
		// 1 / 0.8 = 1.25, which undoes one slowdown on rewind. Start runs once per instance, so
		// the field is converted only once.
		reductionSpeedOnHit = 1 - reductionSpeedOnHit * 0.01f;
		augmentOnHit = speed / (speed * reductionSpeedOnHit);

		// A value of 50 becomes 1.5, and sizeDecrease becomes 1 / 1.5 ≈ 0.667, which shrinks the
		// bullet back by one growth step.
		sizeGrowOnHit = sizeGrowOnHit * 0.01f + 1;
		sizeDecrease = transform.localScale.x / (transform.localScale.x * sizeGrowOnHit);
	}

	/// <summary>
	/// Index of the newest entry in autoHitTime; -1 means no growth has happened yet.
	/// </summary>
	private int growCount = -1;
	private bool forward = true;
	private List<float> autoHitTime = new List<float>();
	private Vector3 mainDirection = Vector3.forward;
	
	void Update()
	{
		// During a rewind lifeTime decreases, so once it falls below the newest logged hit time
		// that growth is reverted: speed rises, scale shrinks and the entry is dropped. At most
		// one step is undone per frame.
		if (!forward && growCount > -1 && bullet.lifeTime < autoHitTime[growCount]) {
			autoHitTime.RemoveAt(growCount);
			growCount--;
			speed = speed * augmentOnHit;
			transform.localScale = transform.localScale * sizeDecrease;
		}
		
		// After Rewind the speed is negative, so the same line moves the bullet back along
		// mainDirection.
		transform.position += mainDirection * speed * Time.deltaTime;
		
		if (bullet.lifeTime >= lifetime)
			Die();
	}
	
	void OnTriggerEnter(Collider collider)
	{
		// Hits are ignored while rewinding, so the history is never extended while it is being
		// unwound.
		if (!forward)
			return;
		
		Bullet otherBullet = collider.gameObject.GetComponent<Bullet>();
		
		// Only bullets with the same backpack are absorbed; other bullets pass through untouched.
		if (otherBullet != null && otherBullet.backpack == bullet.backpack) {
			if (growCount < growMax) {
				speed = speed * reductionSpeedOnHit;
				autoHitTime.Add(bullet.lifeTime);
				growCount++;
				transform.localScale = transform.localScale * sizeGrowOnHit;
				otherBullet.Kill(true);
			} else {
				Die();
				otherBullet.Kill(true);
			}
		} 
	}
	
	void OnDestroy()
	{
		EventDispatcher.onStartRewind -= Rewind;
	}
	
	private void Die()
	{
		GetComponent<IKillable>().Kill(false);
		Explote();
	}
	
	private void Explote()
	{
		// Die reaches here twice when its IKillable is the Bullet, because Bullet.Kill calls
		// Finish first; this flag ensures only one burst of beans per use.
		if (exploted)
			return;
		
		exploted = true;
		
		// The Equals(null) check also catches a backpack whose Unity object was destroyed. Erasing
		// BigAmeba lets the owner fire a big shot again.
		if (bullet.backpack != null && !bullet.backpack.Equals(null))
			bullet.backpack.Erase(AvatarBackpack.Key.BigAmeba);
		
		// Four beans go out on the diagonals, each with its sprite rotated to match its direction.
		SpawnBeanWithDirection(new Vector3(1, 0, 1), new Vector3(0, 0, -45));
		SpawnBeanWithDirection(new Vector3(-1, 0, 1), new Vector3(0, 0, 45));
		SpawnBeanWithDirection(new Vector3(1, 0, -1), new Vector3(0, 0, -135));
		SpawnBeanWithDirection(new Vector3(-1, 0, -1), new Vector3(0, 0, 135));
	}
	
	private void SpawnBeanWithDirection(Vector3 direction, Vector3 rotation)
	{
		//Pool.Instantiate does not set Parent
		GameObject go = Pool.Instantiate(amebaBeansBullet, transform.position, Quaternion.identity); 
		go.transform.SetParent(transform.parent);
		go.GetComponent<LinealBullet>().direction = direction;
		go.GetComponentInChildren<SpriteRenderer>().transform.localEulerAngles = rotation;

		IBackpackUser[] backpackUsers = go.GetComponents<IBackpackUser> ();
		foreach(IBackpackUser u in backpackUsers)
			u.SetBackpack(bullet.backpack);
	}
	
	public void Finish(GameObject finisher)
	{
		if (!exploted)
			Explote();
	}
	
	public void SetDirection(Vector3 direction) 
	{
		mainDirection = direction;
	}
	
	public void Rewind()
	{
		forward = false;
		// Abs keeps the speed negative even if the rewind event arrives more than once.
		speed = -Mathf.Abs(speed);
	}
	
	public bool IsDisposable() 
	{
		return true;
	}
	
	public void PoolAwake(bool firstTime) 
	{
		if (!firstTime) {
			autoHitTime.Clear();

			transform.localScale = initialSize;
			growCount = -1;
		}
	}
	
	public void PoolOnDestroy(bool realDestroy) 
	{
		
	}
	
	public void PoolStart(bool firstTime)
	{
		exploted = false;
		forward = true;
		speed = initialSpeed;
		
		// Registers as the live big ameba only if none is registered yet; AmebaShotSelector reads
		// this entry to pick the big or small shot.
		if (bullet.backpack != null) {
			AmebaBulletGrow amebaBullet = bullet.backpack.GetReference<AmebaBulletGrow>(AvatarBackpack.Key.BigAmeba);
			
			if (amebaBullet == null)
				bullet.backpack.Set(AvatarBackpack.Key.BigAmeba, this);
		}
	}
}
