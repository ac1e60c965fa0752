/*
 * Runs a boss's death drop. PoolStart pauses the DeathTimer and starts counting time. An animation
 * event calls Drop, which spawns the drops and resumes the timer. Rewind resumes the timer, counts
 * time back down and, if nothing has dropped yet, plays the death effect in reverse. When the
 * counted time goes below zero the object returns to the pool.
 */
using UnityEngine;

public class BossDrop : MonoBehaviour, IPoolable {
	[SerializeField]
	private Dropper.Drop[] drops;
	public Animator 		animator;

	private static int		bossDieFXReverseHash = Animator.StringToHash("BossDieFXReverse");

	private float 			elapsedTime;
	private float			disableTime;
	private float 			normalizedTime;

	private bool 			forward;

	private DeathTimer		timer;

	void Awake(){
		timer = Singleton<DeathTimer>.GetInstance();
		// Adds handler to the REWIND event
		EventDispatcher.onStartRewind 	+= Rewind;
	}

	void OnDestroy() {
		// Removes handler from the event
		EventDispatcher.onStartRewind 	-= Rewind;
	}

	public void PoolStart( bool firstTime ){
		timer.PauseTimer();
		elapsedTime 		= 0f;
		disableTime			= 0f;
		normalizedTime 		= 0f;
		forward 			= true;
	}

	public void PoolAwake( bool firstTime ){}

	public void PoolOnDestroy( bool realDestroy ){}

	void Update () {
		// Gets the current normalized time
		normalizedTime = animator.GetCurrentAnimatorStateInfo(0).normalizedTime;

		if( forward ) {
			elapsedTime += Time.deltaTime;
		}else {
			elapsedTime -= Time.deltaTime;
			if( elapsedTime < disableTime ) {
				// Once the rewind passes the moment of the drop, the marker becomes -1. It stays
				// non-zero, so a later Rewind still skips the reverse effect.
				disableTime = -1f;
			}
		}
		if( elapsedTime < 0f ) {
			Pool.Destroy(gameObject);
		}
	}

	// Is called by the animation event
	public void Drop(){
		
		for (int i = 0; i < drops.Length; i++) 
		{
			NeedsStickers needsStk = drops[i].prefab.GetComponent<NeedsStickers>();
			// A prefab needing stickers the player lacks is swapped for its replacement, or
			// skipped when there is none.
			if( needsStk != null && !needsStk.HasAllStickers() ) 
			{	
				GameObject replacement = needsStk.GetReplacementPrefab();
				if(replacement != null)
				{
					Pool.Instantiate(replacement, transform.position + drops[i].displacement, transform.rotation);
				}
				else 
				{
					continue;
				}

			} 
			else 
			{
				Pool.Instantiate( drops[i].prefab, transform.position + drops[i].displacement, transform.rotation );
			}
		}
		timer.ResumeTimer();
		// Records when the drop happened. A non-zero value tells Rewind that the drop already
		// played.
		disableTime = elapsedTime;
	}

	public void Rewind() {
		timer.ResumeTimer();
		forward = false;
		if( disableTime == 0f ){
			animator.Play( bossDieFXReverseHash, -1, 1f - normalizedTime );
		}
	}
}
