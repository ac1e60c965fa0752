using UnityEngine;

/// <summary>
/// Fires the avatar's shots from the muzzle: the bullet, and the half and full power shots. Every
/// IBackpackUser on a shot gets the avatar's backpack.
/// </summary>
public class AvatarShooter : MonoBehaviour
{
	[System.Serializable]
	public class ShooterSettings
	{
		/// <summary>
		/// Seconds between bullets; set from the floyd's fire rate stat on Start.
		/// </summary>
		public float cadency = 0.3f;
		public bool ignoreCadency;
		/// <summary>
		/// Firing goes on until this long after the shot started, even if released before.
		/// </summary>
		public float burstTime;

		/// <summary>
		/// Charge time of a full power shot; the ratios are the parts of it needed for a full and
		/// for a half power shot.
		/// </summary>
		public float powerTimeout = 1f;
		public float powerTimeRatio = 0.75f;
		public float powerTimeHalfRatio = 0.25f;
		public float powerCooldown;

		public float fullPowerSlowdownTime;
		public float fullPowerSlowdownFactor = 1f;
		public float halfPowerSlowdownTime;
		public float halfPowerSlowdownFactor = 1f;

		/// <summary>
		/// Whether this floyd can use bonus switches.
		/// </summary>
		public bool bonusAvailable;
	}

	public ShooterSettings shooterSettings;
	/// <summary>
	/// Where the power bar is shown while charging.
	/// </summary>
	public Transform powerBarTransform;

	[SerializeField]
	private Transform muzzle;
	[SerializeField]
	private GameObject bulletPrefab;
	[SerializeField]
	private GameObject halfPowerPrefab;
	[SerializeField]
	private GameObject powerPrefab;

	private Avatar avatar;
	private AvatarBackpack backpack;

	void Awake()
	{
		avatar = GetComponent<Avatar>();
		backpack = GetComponent<AvatarBackpack>();
	}

	void Start()
	{
		// The fire rate is in shots per second; the spawner has set the floyd kind by now.
		float fireRate = Singleton<AvatarStats>.GetInstance().GetFirerate(avatar.floydKind);
		if (fireRate > 0f)
		{
			shooterSettings.cadency = 1f / fireRate;
		}
	}

	public void SpawnBullet()
	{
		Fire(bulletPrefab);
	}

	public void SpawnHalfPower()
	{
		Fire(halfPowerPrefab);
		if (avatar.isPlayerControlled)
		{
			EventDispatcher.ShootPowerShot(false);
		}
	}

	public void SpawnPower()
	{
		Fire(powerPrefab);
		if (avatar.isPlayerControlled)
		{
			EventDispatcher.ShootPowerShot(true);
		}
	}

	private void Fire(GameObject shotPrefab)
	{
		GameObject shot = Pool.Instantiate(shotPrefab, muzzle.position, muzzle.rotation);
		foreach (IBackpackUser user in shot.GetComponents<IBackpackUser>())
		{
			user.SetBackpack(backpack);
		}
	}
}
