/*
 * Plays the boss sign animation by firing the "Go" trigger on its required Animator.
 */
using UnityEngine;

[RequireComponent(typeof(Animator))]
public class BossSignUI : MonoBehaviour {

	private static int goHash = Animator.StringToHash("Go");
	
	public void PlaySign () {
		GetComponent<Animator>().SetTrigger(goHash);
	}
}
