/*
 * Spawns a single mob once a delay has passed after being enabled. EnableSpawner switches the
 * component on and triggers the animator. Update counts time, except while a rewind is playing,
 * and after waitTime it spawns one mob and turns itself off. Clear and PoolAwake restore the timer
 * and the enabled state.
 */
using UnityEngine;

public class DirtDisplacementSpawner : MonoBehaviour, ISpawnerLogic, IPoolable
{
	[SerializeField]
	private GameObject mobPrefab;


    [SerializeField]
    private float waitTime;

	[SerializeField]
	private bool startEnabled;


	private ISpawnerAnimator animator;
	private Spawner spawner;

	private float elapsedTime;
	private bool rewind;
	
	void Awake()
	{
		spawner = gameObject.AddComponent<Spawner>();
		spawner.mobPrefab = mobPrefab;
		animator = GetComponent<ISpawnerAnimator>();

		EventDispatcher.onStartRewind += StartRewind;
		EventDispatcher.onEndRewind += StopRewind;
		EventDispatcher.onRestart += StopRewind;

		// Shifts z by -(x + 12) / 1000, so spawners further right get a slightly smaller z: x 0
		// gives -0.012 and x 8 gives -0.02.
		float adjust = gameObject.transform.position.x + 12;
		gameObject.transform.position = new Vector3(gameObject.transform.position.x, gameObject.transform.position.y, gameObject.transform.position.z - adjust / 1000);
	}


	void OnDestroy()
	{
		EventDispatcher.onStartRewind -= StartRewind;
		EventDispatcher.onEndRewind -= StopRewind;
		EventDispatcher.onRestart -= StopRewind;
	}

	public void PoolAwake(bool firstTime)
	{
		elapsedTime = 0f;
		enabled = startEnabled;
		rewind = false;
	}

	public void PoolStart(bool firstTime)
	{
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
        // A start-enabled spawner already runs from PoolAwake.
        if (startEnabled)
            return;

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

		elapsedTime += Time.deltaTime;
		if (elapsedTime > waitTime)
		{
			enabled = false;
			GameObject spawnedMob = spawner.SpawnMob();
		}
	}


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
