using System.Collections;
using UnityEngine;

/// <summary>
/// The floyd shown during the level transition. FinalJump makes it jump from the transition into
/// the start of the new level, where the floyd being played is spawned again to play it.
/// </summary>
public class EndLevelDummy : MonoBehaviour
{
	private static int finalJumpHash = Animator.StringToHash("FinalJump");

	/// <summary>
	/// The transition background it stands on, removed when it lands.
	/// </summary>
	public GameObject background { get; set; }

	[SerializeField]
	private float jumpTime = 1f;
	[SerializeField]
	private float jumpHeight = 8f;

	public void FinalJump()
	{
		StartCoroutine(Jump());
	}

	private IEnumerator Jump()
	{
		Animator animator = GetComponentInChildren<Animator>();
		if (animator != null)
		{
			animator.SetTrigger(finalJumpHash);
		}

		// A tap can end the transition while the new level is still being generated: its start
		// floor is known once that is done.
		LevelInfo levelInfo = Singleton<LevelInfo>.GetInstance();
		while (levelInfo.IsGeneratingLevel())
		{
			yield return null;
		}

		AvatarSpawner spawner = Singleton<AvatarSpawner>.GetInstance();
		Vector3 from = transform.position;
		Vector3 to = spawner.GetNextAvatarPosition();
		float t = 0f;
		while (t < jumpTime)
		{
			t += Time.deltaTime;
			float k = Mathf.Clamp01(t / jumpTime);
			// A parabola that peaks at jumpHeight halfway.
			transform.position = Vector3.Lerp(from, to, k) + Vector3.up * (jumpHeight * 4f * k * (1f - k));
			yield return null;
		}

		spawner.Spawn(AvatarSpawner.lastFloydSelection.floyd);

		if (background)
		{
			Pool.Destroy(background);
		}
		Pool.Destroy(gameObject);
	}
}
