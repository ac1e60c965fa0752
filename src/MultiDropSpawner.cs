/*
 * Coroutine that spawns amount copies of dropPrefab at this position, playing an optional sound
 * with each one, and can remove its own object afterwards. It has to be run through
 * StartCoroutine, and Spawning reports whether it is still in progress.
 */
using System.Collections;
using UnityEngine;

public class MultiDropSpawner : MonoBehaviour
{
    [SerializeField] private GameObject dropPrefab;
    
    public int amount;

    [SerializeField] private float dropSpawnRate;
    [SerializeField] private string sfxId;
    [SerializeField] private bool destroyAfterSpawning = false;

    [SerializeField] private bool useUnscaledTime = false;


    private bool spawning = false;

    public IEnumerator Spawn()
	{
        spawning = true;
        NeedsStickers ns = dropPrefab.GetComponent<NeedsStickers>();
		// When the drop needs stickers that are not all present, nothing spawns. The object is
		// still destroyed if destroyAfterSpawning is set.
		if(ns != null && !ns.HasAllStickers())
		{
			spawning = false;
            if (destroyAfterSpawning)
            {
                Pool.Destroy(gameObject);
            }
            yield break;
		}

        // The wait comes before each drop. With amount 3 and a rate of 0.5, drops appear at 0.5,
        // 1.0 and 1.5 seconds, and amount 0 ends at once.
        for (int i = 0; i < amount; ++i)
		{
            if (useUnscaledTime)
            {
                // Real-time waiting ignores Time.timeScale, so drops still appear while the scaled
                // time is stopped.
                yield return new WaitForSecondsRealtime(dropSpawnRate);
            }
            else
            {
                yield return new WaitForSeconds(dropSpawnRate);
            }
            if (sfxId != null && sfxId.Length > 0)
			{
				WwiseEventManager.SendSFXEvent(sfxId, gameObject, true);
			}

			Pool.Instantiate(dropPrefab, transform.position, dropPrefab.transform.localRotation);
		}
        spawning = false;
        if (destroyAfterSpawning)
        {
            Pool.Destroy(gameObject);
        }
    }
    public bool Spawning()
    {
        return spawning;
    }
}
