/*
 * Keeps the collider off for waitTime seconds after each pooled spawn. Update counts down the
 * time, then turns the collider on.
 */
using UnityEngine;

[RequireComponent(typeof(Collider))]
public class DelayCollider : MonoBehaviour , IPoolable {

	[SerializeField]
	private float 	waitTime;
	private float 	remainingTime;

	private Collider 	localCollider;

	void Awake() {
		localCollider = GetComponent<Collider>();
	}

	public void PoolAwake( bool firstTime ){
		localCollider.enabled = false;
		remainingTime 		= waitTime;
		enabled 			= true;
	}

	public void PoolStart( bool firstTime ){}

	public void PoolOnDestroy( bool realDestroy ){}

	void Update () {
		remainingTime -= Time.deltaTime;
		if( remainingTime <= 0f ) {
			localCollider.enabled 	= true;
			// Disabling stops Update until the next PoolAwake re-arms the countdown.
			enabled 				= false;
		}
	}
}
