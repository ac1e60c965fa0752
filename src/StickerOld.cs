/*
 * Shows a sticker whose sprite and collider depth follow its Alive life fraction. Update logs each
 * sprite change against a running timer; on rewind the log is reversed and replayed as the timer
 * counts down. Restart, run from pooling and from the replay event, clears the log.
 */
using UnityEngine;
using System.Collections.Generic;

[RequireComponent(typeof(Alive))]
[RequireComponent(typeof(BoxCollider))]
public class StickerOld : MonoBehaviour, IKillable, IPoolable {
	private const string TYPE_GROUP = "entity_type";
	[SerializeField]
	private Sprite[] sprites;
	[SerializeField]
	private float stickerZSize;
	[SerializeField]
	private float colliderMovementEasing;
	private Alive alive;
	private SpriteRenderer spriteRenderer;
	private BoxCollider boxCollider;
	/// <summary>
	/// Each entry holds the sprite index shown before a change and the time of that change; Rewind
	/// reverses the list so the newest entry comes first.
	/// </summary>
	private List<IndexTimestamp> states;
	private List<IndexTimestamp>.Enumerator stateIterator;
	
	private bool dead;
	private int spriteIndex;
	private float time;
	private bool rewind;
	private bool validIterator;

	void Awake() {
		alive = GetComponent<Alive>();
		boxCollider = GetComponent<BoxCollider>();
		spriteRenderer = GetComponentInChildren<SpriteRenderer>();

		//set its sound type
		AkSoundEngine.SetSwitch(TYPE_GROUP, "sticker", gameObject);

		EventDispatcher.onStartReplay += Restart;
		EventDispatcher.onStartRewind += Rewind;
	}
	
	void OnDestroy() {
		EventDispatcher.onStartReplay -= Restart;
		EventDispatcher.onStartRewind -= Rewind;
	}

	public void PoolStart(bool firstTime) {
		Restart();
		transform.position += Vector3.up*0.1f;
		dead = false;
		boxCollider.enabled = true;
		// Restart, called just above, sets enabled to true; this clears it again, so Update stays
		// off until the replay event calls Restart.
		enabled = false;
	}
	
	public void PoolAwake(bool firstTime) {
		Restart();

	}
	
	public void PoolOnDestroy(bool realDestroy) {
	}

	private void Restart() {
		enabled = true;
		states = new List<IndexTimestamp>();
		rewind = false;
		time = 0;
		spriteIndex = sprites.Length-1;
		boxCollider.center = Vector3.forward*(-stickerZSize/2) + Vector3.up*boxCollider.size.y/2;
	}
	
	private void Rewind() {
		rewind = true;
		states.Reverse();
		stateIterator = states.GetEnumerator();
		validIterator = stateIterator.MoveNext();
	}
	
	private void Update() {
		time += Time.deltaTime*(rewind ? -1 : 1);
		
		if (rewind) {
			if (validIterator) {
				// An entry is restored once the timer falls below the time it was recorded,
				// bringing back the sprite that showed before that change.
				if (stateIterator.Current.timestamp > time) {
					spriteRenderer.sprite = sprites[stateIterator.Current.index];
					validIterator = stateIterator.MoveNext();
				}
			}
		}else if (!dead) {
			int oldIndex = spriteIndex;
			float lifePercentage = alive.GetCurrentLife()/alive.life;
			// With 4 sprites, a life fraction of 0.6 gives floor(2.4) = 2; full life gives 4,
			// which the next check clamps to 3.
			spriteIndex = Mathf.FloorToInt(lifePercentage*sprites.Length);
			if (spriteIndex >= sprites.Length)
				spriteIndex = sprites.Length-1;
			if (oldIndex != spriteIndex) {
				IndexTimestamp state = new IndexTimestamp();
				state.timestamp = time;
				state.index = oldIndex;
				states.Add(state);
			}
			// The z offset runs from -stickerZSize/2 at full life to +stickerZSize/2 at zero life,
			// matching the start value set in Restart.
			boxCollider.center = 
				Vector3.forward*(stickerZSize*(1-Mathf.Pow(lifePercentage, colliderMovementEasing)-0.5f)) +
				Vector3.up*boxCollider.size.y/2;
			spriteRenderer.sprite = sprites[spriteIndex];
		}
	}

	public void Kill (bool killedByDamage) {
		if (dead)
			return;
		boxCollider.enabled = false;
		dead = true;
		Pool.Destroy(gameObject);
	}
	
	struct IndexTimestamp {
		public int index;
		public float timestamp;
	}
}
