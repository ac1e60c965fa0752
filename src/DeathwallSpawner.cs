/*
 * Spawns a one-shot wall of mobs across the floor's width, with a face mob in one column and body
 * parts in the others. PoolStart reads the wall length from the playable floor. EnableSpawner
 * picks the face column away from the avatar and enables the component. Update then waits
 * waitTime, builds the whole wall in one frame and disables itself. The parts are chained so
 * deaths spread outward from the face, one random part drops the liquid time prefab, and the
 * time-altering roles and end spikes are assigned. Rewind events pause the timer.
 */
using UnityEngine;

public class DeathwallSpawner : MonoBehaviour, ISpawnerLogic, IPoolable
{
	[SerializeField]
	private GameObject face;
	[SerializeField]
	private GameObject bodyPart;

	[SerializeField]
	private float delayBetweenDeaths;
	[SerializeField]
    private float waitTime;

	[SerializeField]
	private bool startEnabled;

	[SerializeField]
	GameObject liquidTimePrefab;

	/// <summary>
	/// Keeps the face column fixed across later EnableSpawner calls until PoolAwake resets it.
	/// </summary>
	private bool set;
	private LevelInfo levelInfo;
	private int headPosition;
	private Floor currentFloor;
	/// <summary>
	/// Stays zero when no playable floor was found, and Update then does nothing.
	/// </summary>
	private int wallLength;

	private ISpawnerAnimator animator;
	private Spawner spawner;

	private float elapsedTime;
	private bool rewind;
	
	private const string leftSpikeName = "Art/Lspike";
	private const string rightSpikeName = "Art/Rspike";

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
		elapsedTime = 0f;
		enabled = startEnabled;
		rewind = false;
	}

	public void PoolStart(bool firstTime)
	{
		currentFloor = levelInfo.GetPlayableFloor(transform.position);
		if (currentFloor != null)
		{
			wallLength = currentFloor.width;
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
        // A start-enabled spawner is already running from PoolAwake, so this call leaves it and
        // its animator alone.
        if (startEnabled)
            return;

        if (!set)
        {
            set = true;
            var canSpawnFace = new System.Collections.Generic.List<int>();
            Vector3 avatarPos = Avatar.GetInputControlledAvatar().transform.position;
            for (int i = 0; i < wallLength; ++i)
            {
                // Column i sits (i - wallLength / 2) * 4 units from the center, using integer
                // division: for length 5 the offsets are -8, -4, 0, 4, 8, and an avatar at x 1
                // excludes column 2 because |1 - 0| < 3.
                float displacement = (i - wallLength / 2) * 4;
                if (Mathf.Abs(avatarPos.x - displacement) >= 3) //Solo generar muro donde no esta el avatar
                {
                    canSpawnFace.Add(i);
                }
            }

            // If every column is too close to the avatar, any column may hold the face.
            headPosition = canSpawnFace.Count > 0
                ? canSpawnFace[Random.Range(0, canSpawnFace.Count)]
                : Random.Range(0, wallLength);
        }

		enabled = true;

		if(animator != null) animator.Activate();
	}

	public void DisableSpawner()
	{
		enabled = false;
	}

	private void Update()
	{
		if (rewind) return;
		if (wallLength == 0) return;

		elapsedTime += Time.deltaTime;
		if (elapsedTime > waitTime)
		{
			enabled = false;

			// Column whose part will carry the liquid time drop.
			int poolNumber = Random.Range(0, wallLength);
			var aliveParts = new GameObject[wallLength];

			for (int x = 0; x < wallLength; ++x)
			{
				// Integer division centers the offsets, e.g. length 4 gives -2, -1, 0, 1 tiles.
				float displacement = x - wallLength / 2;

				GameObject aux;
				if (x == headPosition)
				{
					aux = face;
				}
				else
				{
					aux = bodyPart;
				}

				Vector3 mobPosition = new Vector3(
					currentFloor.tileSize.x * displacement + currentFloor.transform.position.x
					, 0
					, transform.position.z);

				// The spawner reads mobPrefab at spawn time, so it is swapped for each column.
				spawner.mobPrefab = aux;
				GameObject spawnedMob = spawner.SpawnMob();
				spawnedMob.transform.position = mobPosition;

                if (x == poolNumber)
                {
                    //Agrega el liquid time prefab
                    Dropper dropper = spawnedMob.AddComponent<Dropper>();
                    // One drop with probability 1 and no offset; a DestroyComponentOnFinish on the
                    // same mob targets this dropper with selfDestroy set.
                    dropper.drops = new Dropper.Drop[1];
                    dropper.drops[0] = new Dropper.Drop();
                    dropper.drops[0].prefab = liquidTimePrefab;
                    dropper.drops[0].probability = 1.0f;
                    dropper.drops[0].displacement = Vector3.zero;

                    DestroyComponentOnFinish destroyComponentOnFinish = spawnedMob.AddComponent<DestroyComponentOnFinish>();
                    destroyComponentOnFinish.componentToDestroy = dropper;
                    destroyComponentOnFinish.selfDestroy = true;
                }

				aliveParts[x] = spawnedMob;
			}

			//From the root to the right
			for (int i = headPosition; i < wallLength; ++i)
			{
				// Parts right of the face wait on their left neighbour, so deaths travel rightward
				// with delayBetweenDeaths between them.
				var destroyAfterMobs = aliveParts[i].GetComponent<DieAfterMobs>();
				if (destroyAfterMobs != null)
				{
					destroyAfterMobs.mobs[0] = aliveParts[i - 1].GetComponent<Mob>();
					destroyAfterMobs.delay = delayBetweenDeaths;
				}
			}

			//From the root to the left
			for (int i = headPosition; i >= 0; --i)
			{
				// Mirror of the loop above: parts left of the face wait on their right neighbour.
				var destroyAfterMobs = aliveParts[i].GetComponent<DieAfterMobs>();
				if (destroyAfterMobs != null)
				{
					destroyAfterMobs.mobs[0] = aliveParts[i + 1].GetComponent<Mob>();
					destroyAfterMobs.delay = delayBetweenDeaths;
				}
			}
			
			// The restarter is the wall end farther from the face: with length 5, a face at column
			// 3 picks column 0, and a face at column 1 picks column 4.
			int restarter = headPosition >= wallLength / 2 ? 0 : wallLength - 1;
			for (int i = 0; i < wallLength; ++i)
			{
				// The face's death stops time, the restarter's death starts it again, and every
				// other part leaves time alone.
				AlterTimeOnDeath alter = aliveParts[i].GetComponent<AlterTimeOnDeath>();
				if (i == headPosition)
				{
					alter.actionOnDeath = AlterTimeOnDeath.Behaviour.StopForTime;
				}
				else if (i == restarter)
				{
					alter.actionOnDeath = AlterTimeOnDeath.Behaviour.Start;
				}
				else
				{
					alter.actionOnDeath = AlterTimeOnDeath.Behaviour.Nothing;
				}
			}

			if (aliveParts.Length > 0)
			{
				// Spikes are shown only on the outer sides of the two end parts.
				Transform leftSpike = aliveParts[0].transform.Find(leftSpikeName);
				if (leftSpike) leftSpike.gameObject.SetActive(true);

				Transform rightSpike = aliveParts[wallLength - 1].transform.Find(rightSpikeName);
				if (rightSpike) rightSpike.gameObject.SetActive(true);
			}
		}
	}


	/// <summary>
	/// Resets the timer and enabled state but keeps the chosen face column.
	/// </summary>
	public void Clear()
	{
		elapsedTime = 0f;
		enabled = startEnabled;
	}

	public void SetSpawnCallback(Spawner.SpawnCallback callback)
	{
		spawner.spawnCallback = callback;
	}

}
