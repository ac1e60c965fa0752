/*
 * Lets other code fire the album's collect-begin, collect-end and bump animations through a
 * singleton, each as one Animator trigger.
 */
using UnityEngine;

public class AlbumStickerCollector : Singleton<AlbumStickerCollector> {

	private static int bumpHash = Animator.StringToHash("Bump");
	private static int collectBeginHash = Animator.StringToHash("CollectBegin");
	private static int collectEndHash = Animator.StringToHash("CollectEnd");
	
	private Animator animator;

	protected override void Awake() {
		base.Awake();
		// The Animator is cached here, so the three trigger calls rely on Awake having run.
		animator = GetComponent<Animator>();
	}
	
	public void CollectBegin() {
		animator.SetTrigger(collectBeginHash);
	}
	public void CollectEnd() {
		animator.SetTrigger(collectEndHash);
	}
	public void Bump() {
		animator.SetTrigger(bumpHash);
	}
}
