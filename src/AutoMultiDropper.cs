/*
 * Runs every MultiDropSpawner on the object when it leaves the pool, and can return the object to
 * the pool once all of them are done.
 */
using UnityEngine;
using System.Collections;

[RequireComponent(typeof(MultiDropSpawner))]
public class AutoMultiDropper : MonoBehaviour, IPoolable
{
	public bool parallel = false;
	public bool destroyAfterSpawning = false;
	
	private MultiDropSpawner[] spawners;
	
	private void Awake()
	{
		spawners = GetComponents<MultiDropSpawner>();		
	}
	
	public void PoolStart(bool firstTime)
	{
		StartCoroutine(Spawn());
	}
	
	public void PoolAwake(bool firstTime)
	{
		
	}
	
	public void PoolOnDestroy(bool realDestroy)
	{
		// Stops the sequence so that a pooled object does not keep spawning.
		StopAllCoroutines();
	}
	
	IEnumerator Spawn()
	{
		for(int i = 0; i < spawners.Length; ++i) {
			// In sequential mode each spawner's coroutine must finish before the next one starts;
			// in parallel mode all of them start in the same frame.
			if (!parallel)
				yield return StartCoroutine(spawners[i].Spawn());
			else
				StartCoroutine(spawners[i].Spawn());
		}
		
		// Polls once per frame until no spawner reports Spawning, so parallel spawns also complete
		// before the object is pooled.
		if (destroyAfterSpawning) {
			while(AnySpawnerActivated()) yield return null;
			Pool.Destroy(gameObject);
		}
	}
	
	private bool AnySpawnerActivated()
	{
		if (spawners != null && spawners.Length > 0) {
			foreach(MultiDropSpawner spawner in spawners) {
				if (spawner.Spawning())
					return true;
			}
		}
		
		return false;
	}
}
