using UnityEngine;
using TaldeDex;

/// <summary>
/// Spawns the avatar of the chosen floyd at the start of the current level. The avatar played so
/// far becomes a recorder-controlled ghost, and Rewinder.Replay restarts every ghost's playback
/// with the new run. A zone allows baseAvatarSlots avatars plus the slots bought in the store.
/// </summary>
public class AvatarSpawner : Singleton<AvatarSpawner>
{
	/// <summary>
	/// The ten floyds, in the order StoreParams lists their timers. The values index the per-floyd
	/// data arrays (avatarPrefabs, the AvatarStats datas), so they must stay 0 to 9 in that order.
	/// </summary>
	public enum FloydKind
	{
		Base,
		Bomber,
		Shotgun,
		Flame,
		Amoeba,
		Bubbler,
		Gunner,
		TimePlanter,
		Portal,
		Tank
	}

	/// <summary>
	/// A store product that unlocks its number of avatar slots; owning it turns its feature on.
	/// </summary>
	[System.Serializable]
	public class SlotProduct
	{
		public int slots;
		public string sku;
		public string feature;
	}

	/// <summary>
	/// The single slots are bought one after another; a bigger pack unlocks every slot still locked.
	/// </summary>
	public static SlotProduct[] slotProducts = new SlotProduct[]
	{
		new SlotProduct { slots = 1, sku = "floyds.inapp.avatar_slot_1_1", feature = "avatar_slot_1_1" },
		new SlotProduct { slots = 1, sku = "floyds.inapp.avatar_slot_1_2", feature = "avatar_slot_1_2" },
		new SlotProduct { slots = 1, sku = "floyds.inapp.avatar_slot_1_3", feature = "avatar_slot_1_3" },
		new SlotProduct { slots = 1, sku = "floyds.inapp.avatar_slot_1_4", feature = "avatar_slot_1_4" },
		new SlotProduct { slots = 1, sku = "floyds.inapp.avatar_slot_1_5", feature = "avatar_slot_1_5" },
		new SlotProduct { slots = 2, sku = "floyds.inapp.avatar_slot_2_1", feature = "avatar_slot_2_1" },
		new SlotProduct { slots = 3, sku = "floyds.inapp.avatar_slot_3_1", feature = "avatar_slot_3_1" },
		new SlotProduct { slots = 4, sku = "floyds.inapp.avatar_slot_4_1", feature = "avatar_slot_4_1" },
		new SlotProduct { slots = 5, sku = "floyds.inapp.avatar_slot_5_1", feature = "avatar_slot_5_1" },
	};

	/// <summary>
	/// Avatars spawned in the current level.
	/// </summary>
	public static int lastAvatarSpawned;

	/// <summary>
	/// The selection bubble of the floyd being played.
	/// </summary>
	public static FloydSelection lastFloydSelection;

	[SerializeField]
	private GameObject[] avatarPrefabs;
	/// <summary>
	/// Spawn point relative to the initial floor of the level.
	/// </summary>
	[SerializeField]
	private Vector3 spawnOffset;
	[SerializeField]
	private int baseAvatarSlots = 5;

	/// <summary>
	/// Avatars spawned since the game started.
	/// </summary>
	public int spawnedAvatars { get; private set; }

	private int unlockedSlots;
	private bool newLevel;

	protected override void Awake()
	{
		base.Awake();

		// A new scene is a new game.
		lastAvatarSpawned = 0;

		EventDispatcher.onNewLevel += OnNewLevel;
		EventDispatcher.onGameOverToMainMenu += OnGameOverToMainMenu;
	}

	void Start()
	{
		CalculateUnlockedSlots();
	}

	protected override void OnDestroy()
	{
		base.OnDestroy();

		EventDispatcher.onNewLevel -= OnNewLevel;
		EventDispatcher.onGameOverToMainMenu -= OnGameOverToMainMenu;
	}

	/// <summary>
	/// The avatars of the finished level are cleared by the next spawn.
	/// </summary>
	private void OnNewLevel()
	{
		newLevel = true;
	}

	private void OnGameOverToMainMenu()
	{
		DestroyAvatars();
		spawnedAvatars = 0;
		lastAvatarSpawned = 0;
		newLevel = false;
	}

	private void DestroyAvatars()
	{
		foreach (Avatar avatar in Avatar.GetAvatars())
		{
			// Out of control, so a replay started before the destroy takes effect leaves it alone.
			avatar.SetControlState(Avatar.ControlState.None);
			Destroy(avatar.gameObject);
		}
	}

	#region Slots
	/// <summary>
	/// Recounts the slots bought: the slots of every owned product, up to the biggest pack.
	/// </summary>
	public void CalculateUnlockedSlots()
	{
		IStore store = Services.GetInstance().GetStore();
		int slots = 0;
		for (int i = 0; i < slotProducts.Length; i++)
		{
			if (store.IsFeatureActive(slotProducts[i].feature))
			{
				slots += slotProducts[i].slots;
			}
		}
		unlockedSlots = Mathf.Min(slots, GetMaxUnlockableSlots());
	}

	private int GetMaxUnlockableSlots()
	{
		int max = 0;
		for (int i = 0; i < slotProducts.Length; i++)
		{
			max = Mathf.Max(max, slotProducts[i].slots);
		}
		return max;
	}

	/// <summary>
	/// Slots bought in the store.
	/// </summary>
	public int GetUnlockedAvatarSlots()
	{
		return unlockedSlots;
	}

	/// <summary>
	/// Avatars a level allows now.
	/// </summary>
	public int GetTotalAvatars()
	{
		return baseAvatarSlots + unlockedSlots;
	}

	/// <summary>
	/// Avatars a level allows with every slot bought.
	/// </summary>
	public int GetMaxAvatars()
	{
		return baseAvatarSlots + GetMaxUnlockableSlots();
	}

	public bool AbleToSpawn()
	{
		return lastAvatarSpawned < GetTotalAvatars();
	}
	#endregion

	public Vector3 GetNextAvatarPosition()
	{
		return Singleton<LevelInfo>.GetInstance().GetInitialFloor().transform.position + spawnOffset;
	}

	/// <summary>
	/// Spawns the floyd as the player's avatar. The avatar played until now becomes a ghost; on a new
	/// level the avatars of the previous one are removed first.
	/// </summary>
	public void Spawn(FloydKind kind)
	{
		if (newLevel)
		{
			newLevel = false;
			lastAvatarSpawned = 0;
			DestroyAvatars();
		}

		Avatar previous = Avatar.GetInputControlledAvatar();
		if (previous != null)
		{
			previous.SetControlState(Avatar.ControlState.RecorderControlled);
		}

		GameObject spawned = Object.Instantiate(avatarPrefabs[(int)kind], GetNextAvatarPosition(), Quaternion.identity) as GameObject;
		Avatar avatar = spawned.GetComponent<Avatar>();
		avatar.floydKind = kind;
		spawnedAvatars++;
		lastAvatarSpawned++;
		avatar.SetControlState(Avatar.ControlState.InputControlled);

		Singleton<Rewinder>.GetInstance().Replay();
	}
}
