/*
 * Destroys this GameObject delay seconds after its ISpawnerLogic reports a spawn; each spawn
 * starts its own timer.
 */
using UnityEngine;
using System.Collections;

public class DestroyAfterSpawned : MonoBehaviour
{
	[SerializeField]
	float delay;

	// Use this for initialization
	void Start ()
	{
		GetComponent<ISpawnerLogic>().SetSpawnCallback(delegate (GameObject spawn) {
			StartCoroutine(this.WaitAndDestroy());
		});
	}

	IEnumerator WaitAndDestroy()
	{
		yield return new WaitForSeconds(delay);
		Destroy(gameObject);
	}

}
