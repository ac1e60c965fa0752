/*
 * After being enabled, waits waitTime and spawns one skull mob on the floor tile nearest the
 * player, keeping it away from the floor edges. PoolStart reads the width of the playable floor at
 * this position from the LevelInfo fetched in Start. A width of zero makes EnableSpawner do
 * nothing. EnableSpawner chooses the tile once per pooled use. Update places the skull and
 * registers OnSpawnSkull on the skull's InstantSpawner, which shifts the FourierMovement center of
 * whatever spawns on an edge tile.
 */
using UnityEngine;
using WellFired.Shared;
using TaldeDex;

public class SkullSpawner : MonoBehaviour, ISpawnerLogic, IPoolable
{
	[SerializeField] private GameObject mob;
	[SerializeField] private float waitTime;
	[SerializeField] private bool startEnabled;
	[SerializeField] private int leftSpace;
	[SerializeField] private int rightSpace;

	private int tileNumber = -1, skullPos;
	private bool set;

	private LevelInfo levelInfo;
	private Floor currentFloor;
	private int floorWidth;

	private ISpawnerAnimator animator;

	private Spawner spawner;
	private float elapsedTime;
	private bool rewind;
	
	void Awake()
	{
		spawner = gameObject.AddComponent<Spawner>();
		animator = GetComponent<ISpawnerAnimator>();

		EventDispatcher.onStartRewind += StartRewind;
		EventDispatcher.onEndRewind += StopRewind;
		EventDispatcher.onRestart += StopRewind;
	}

	void Start()
	{
		levelInfo = Singleton<LevelInfo>.GetInstance();
	}

	void OnDestroy()
	{
		EventDispatcher.onStartRewind -= StartRewind;
		EventDispatcher.onEndRewind -= StopRewind;
		EventDispatcher.onRestart -= StopRewind;
	}

	public void PoolAwake(bool firstTime)
	{
		set = false;
		elapsedTime = 0.0f;
		enabled = startEnabled;
		rewind = false;
	}

	public void PoolStart(bool firstTime)
	{
		floorWidth = 0;
		currentFloor = levelInfo.GetPlayableFloor(transform.position);
		if(currentFloor != null)
		{
			floorWidth = currentFloor.width;
		}
	}

	public void PoolOnDestroy(bool realDestroy)
	{

	}

	private void StartRewind()
	{
		rewind = true;
	}

	private void StopRewind()
	{
		rewind = false;
	}

	public void EnableSpawner()
	{
		// With startEnabled, PoolAwake and Clear already enable the component, so no tile is
		// chosen here and skullPos keeps its previous value.
		if (startEnabled)
		{
			return;
		}

		if(floorWidth == 0)
		{
			// No floor was found
			return;
		}

		if (!set)
		{
			set = true;

			Vector3 playerPos = Avatar.GetInputControlledAvatar().transform.position;
			for (int i = 0; i < floorWidth; i++)
			{
				// Tile centers are taken as (i - floorWidth / 2) * 4 with integer division. For
				// width 5 they are -8, -4, 0, 4 and 8, so a player at x = 5 matches tile 3. The
				// last match wins, and with no match skullPos is unchanged.
				float pos3d = (i - floorWidth / 2) * 4;
				if (Mathf.Abs(playerPos.x - pos3d) <= 3.0f)
				{
					skullPos = i;
				}
			}

			// Clamped to [leftSpace, floorWidth - rightSpace], and the left bound wins if the two
			// cross. For width 5 with one space on each side, the range is 1 to 4.
			if(skullPos > floorWidth - rightSpace)
			{
				skullPos = floorWidth - rightSpace;
			}

			if (skullPos < leftSpace)
			{
				skullPos = leftSpace;
			}
		}

		enabled = true;

		if (animator != null)
		{
			animator.Activate();
		}
	}

	public void DisableSpawner()
	{
		enabled = false;
	}

	void Update()
	{
		if (rewind)
		{
			return;
		}

		elapsedTime += Time.deltaTime;
		if (elapsedTime > waitTime)
		{
			enabled = false;

			for (int i = 0; i < floorWidth; i++)
			{
				// Integer division comes first. For width 5, tile 3 gives an offset of 1,
				// multiplied by tileSize.x from the floor's x.
				float pos3d = i - floorWidth / 2;

				GameObject mobPrefab;
				// Only skullPos spawns. If skullPos falls outside 0 to floorWidth - 1, the loop
				// spawns nothing.
				if (i == skullPos)
				{
					mobPrefab = mob;
				}
				else
				{
					continue;
				}

				Vector3 spawnPos = new Vector3(currentFloor.tileSize.x * pos3d + currentFloor.transform.position.x, 0.0f, transform.position.z);

				spawner.mobPrefab = mobPrefab;
				GameObject skull = spawner.SpawnMob();
				// The skull's InstantSpawner spawns later in its own Update, so the callback set
				// here is in place before then. tileNumber is a single field and holds the most
				// recent skull's tile.
				SetCenterDisplacement(skull, i);
				skull.transform.position = spawnPos;

				break;
			}
		}
	}

	private void SetCenterDisplacement(GameObject mob, int tileNumber)
	{
		this.tileNumber = tileNumber;
		mob.GetComponent<InstantSpawner>().SetSpawnCallback(OnSpawnSkull); ;
	}

	private void OnSpawnSkull(GameObject skull)
	{
		// Edge tiles only: tile 0 shifts the center by +6 on x, and the last tile shifts it by
		// -10. For width 5, tile 4 counts as last because it is greater than 3.
		if(tileNumber < 1)
		{
			skull.GetComponentInChildren<FourierMovement>().centerDisplacement = new Vector2(6.0f, 0.0f);
		}
		else if(tileNumber > floorWidth - 2)
		{
			skull.GetComponentInChildren<FourierMovement>().centerDisplacement = new Vector2(-10.0f, 0.0f);
		}
	}

	public void Clear()
	{
		elapsedTime = 0.0f;
		enabled = startEnabled;
	}

	public void SetSpawnCallback(Spawner.SpawnCallback callback)
	{
		spawner.spawnCallback = callback;
	}
}
