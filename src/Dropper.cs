/*
 * Spawns pickups when the entity is finished. Finish plays an optional sound, then either rolls
 * each drop on its own or picks one by weighted chance. A prefab needing stickers the player lacks
 * is swapped for its replacement or skipped. With recordDrop set, a spawn is also registered on
 * the finisher's AvatarRecorder. On pooled spawn, a veto through ICanDrop from any drop's prefab
 * sends this object back to the pool.
 */
using UnityEngine;
using System;

public class Dropper : MonoBehaviour , IFinisher, IPoolable {
	
	[Serializable]
	public class Drop{
		public GameObject 	prefab;
		public Vector3 		displacement;
		public float 		probability = 1f;
		public string 		sfx = string.Empty;
	}

	public Drop[] 	drops;
	
	[SerializeField]
	private string 	sfxId;
	[SerializeField]
	private bool	singleDrop;
	[SerializeField]
	private bool 	recordDrop = false;
	
	public void Finish( GameObject finisher ){
		if(sfxId != null && sfxId.Length > 0)
			WwiseEventManager.SendSFXEvent( sfxId, gameObject, true);
		
		// Single drop enabled
		if(singleDrop) {
			SingleDrop(finisher);
		} else {	// Multiple drops
			MultiDrop(finisher);
		}
	}

	void MultiDrop(GameObject finisher) {
		foreach( Drop drop in drops ) {
			// Each entry rolls on its own, so several drops or none can spawn. A probability of 1
			// always passes.
			if(UnityEngine.Random.Range(0f,1f) <= drop.probability) {
				SpawnDrop(drop,finisher);
			}
		}
	}

	void SingleDrop(GameObject finisher) {
		float sum = 0.0f;
		foreach( Drop drop in drops ) {
			sum += drop.probability;
		}

		// Gets random value
		float val = UnityEngine.Random.Range(0f,sum);
		foreach( Drop drop in drops ) {	// Loop through the possible items
			if(drop.probability >= val) {	// We got an object, spawns it and quits the function
				SpawnDrop(drop,finisher);
				return;
			}
			val -= drop.probability;
		}
	}

	/// <summary>
	/// A replacement keeps the slot's displacement, sfx and probability and goes through SpawnDrop
	/// again, so its own sticker check also applies.
	/// </summary>
	private void SpawnDrop( Drop drop, GameObject finisher )
	{

		if ( drop.prefab != null )
		{
			NeedsStickers needsStk = drop.prefab.GetComponent<NeedsStickers>();
			if( needsStk != null && !needsStk.HasAllStickers() ) 
			{
				GameObject replacement = needsStk.GetReplacementPrefab();
				if( replacement != null )
				{
					Drop newDrop 	= new Drop();
					newDrop.displacement = drop.displacement;
					newDrop.probability = drop.probability;
					newDrop.sfx = drop.sfx;
					newDrop.prefab = replacement;

					SpawnDrop( newDrop, finisher );
				}
				return;
			}
		}
		

		// A null finisher, which the finisher loops in Alive and DieAfterMobs pass, means nothing
		// is recorded.
		AvatarRecorder record =  (finisher) ? finisher.GetComponent<AvatarRecorder>() : null;

		if ( drop.prefab != null )
		{
			if( drop.sfx != null && drop.sfx.Length > 0)
				WwiseEventManager.SendSFXEvent( drop.sfx, gameObject, true);
			
			Pool.Instantiate( drop.prefab, transform.position + drop.displacement, transform.rotation );
			
			if( recordDrop && record )
			{
				// We will copy reference to values because it are going to be used on a lambda expresion
				GameObject prefab 		= drop.prefab;
				Vector3	pos 			= transform.position + drop.displacement;
				Quaternion rot 			= transform.rotation;

				// The lambda captures the copied values, so a replay spawns the prefab where this
				// drop happened, even after this object has moved or been reused.
				record.RegisterAction( () => {
					Pool.Instantiate( prefab, pos, rot );
				}, AvatarRecorder.ActionClass.Begin, true);
			}
		}
	}

	bool CheckDrop() {
		foreach( Drop drop in drops ) {
			if(drop != null && drop.prefab != null) {
				ICanDrop canDrop = drop.prefab.GetComponent<ICanDrop>();
				if(canDrop != null && !canDrop.CanDrop()) {
					return false;
				}
			}
		}
		
		return true;
	}

	public int DropLength() {
		return drops.Length;
	}

	/// <summary>
	/// Replaces the array with null entries for SetDrop to fill. CheckDrop skips null entries.
	/// </summary>
	public void CleanDrop(int length) {
		drops = new Drop[length];
	}
	
	public Drop GetDrop(int index) {
		return drops[index];
	}
	
	public void SetDrop(int index, Drop drop) {
		drops[index] = drop;
	}


	public void PoolAwake( bool firstTime ){
		if( ! CheckDrop() ) {
			Pool.Destroy(gameObject);
		}
	}
	
	public void PoolStart( bool firstTime ){}
	
	public void PoolOnDestroy( bool realDestroy ){}	
	
}
