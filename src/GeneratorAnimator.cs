/*
 * Plays a generator's open and close triggers in repeating bursts once it is activated. Each cycle
 * of cicleTime seconds holds burstLength spawns spaced spawnTime apart. The generator opens
 * preSpawnTime before each spawn and closes postSpawnTime after it. Clear stops the bursts and
 * sends the animator back to its reset state.
 */
using UnityEngine;

public class GeneratorAnimator : MonoBehaviour, ISpawnerAnimator, IPoolable
{
	static int resetHash = Animator.StringToHash("Reset");
	static int openHash = Animator.StringToHash("Open");
	static int closeHash = Animator.StringToHash("Close");

	[SerializeField]
	private float cicleTime;
	[SerializeField]
	private float spawnTime;
	[SerializeField]
	private int burstLength;
	[SerializeField]
	private float preSpawnTime;
	[SerializeField]
	private float postSpawnTime;

	Animator animator;
    
	private float time;
	private int spawnNbr;
	private bool open;
	private bool active;

	void Awake () {
		animator = GetComponentInChildren<Animator>();
	}

	public void PoolStart(bool firstTime) { }

	public void PoolAwake(bool firstTime) { }

	public void PoolOnDestroy(bool realDestroy)
	{
		Clear();
	}

	void Update()
	{
		if (active)
		{
			time += Time.deltaTime;
			// With cicleTime 10, spawnTime 2, burstLength 3 and pre/post 0.5, it opens at 1.5, 3.5
			// and 5.5 and closes at 2.5, 4.5 and 6.5, then idles until 10. Subtracting keeps any
			// overshoot as the start of the next cycle.
			if (time >= cicleTime)
			{
				spawnNbr = 0;
				time -= cicleTime;
			}
			if (spawnNbr < burstLength)
			{
				if (!open && time >= (spawnNbr + 1) * spawnTime - preSpawnTime)
				{
					open = true;
					animator.ResetTrigger(resetHash);
					animator.ResetTrigger(closeHash);
					animator.SetTrigger(openHash);
				}
				if (open && time >= (spawnNbr + 1) * spawnTime + postSpawnTime)
				{
					open = false;
					spawnNbr++;

					animator.ResetTrigger(resetHash);
					animator.ResetTrigger(openHash);
					animator.SetTrigger(closeHash);
				}
			}
		}
	}

	public void Activate()
	{
		active = true;
		enabled = true;
		open = false;
	}

	public void Deactivate()
	{
	}

	public void Clear()
	{
		time = 0f;
		spawnNbr = 0;
		active = false;
		enabled = true;
		open = false;

		if(animator != null && animator.isInitialized)
		{
			animator.ResetTrigger(openHash);
			animator.ResetTrigger(closeHash);
			animator.SetTrigger(resetHash);
		}
	}
}
