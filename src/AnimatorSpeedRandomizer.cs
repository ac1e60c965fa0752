/*
 * Gives the child Animator a random playback speed between the serialized minimum and maximum each
 * time the pooled object is reused.
 */
using UnityEngine;

public class AnimatorSpeedRandomizer : MonoBehaviour, IPoolable {
	[SerializeField]
	private float minSpeed, maxSpeed;

	private Animator animator;
	
	void Awake() {
		animator = GetComponentInChildren<Animator>();
	}

	public void PoolAwake(bool firstTime) {
		animator.speed = Random.Range(minSpeed, maxSpeed);
	}
	
	public void PoolStart(bool firstTime) {
	}
	
	public void PoolOnDestroy(bool realDestroy) {
		
	}

}
