/*
 * Drives a dragon boss head. On pool start it seeds its randomizers, routes each spawned bullet
 * through SetupBullet, and spawns a chain of body segments ending in a tail. Each segment follows
 * the head's path with a growing time lag, dies after the head with a growing delay, and draws
 * beneath the one before it. GetStages gives the mover a moving stage and a shooting stage, whose
 * forward callbacks stop and start fire. Path sums every IMobMovement on baseMovementsObject.
 */
using UnityEngine;

public class DragonBossBallHandler : MonoBehaviour, IMobAdvancedMovement, IPoolable {
	private const string ACTION_A = "entity_action_b";

	[SerializeField]
	private int dragonLeght = 7;
	[SerializeField]
	private float moveDelay = 0.2f;
	[SerializeField]
	private float dieDelay = 0.1f;
	[SerializeField]
	private Spawner bodySpawner;
	[SerializeField]
	private Spawner tailSpawner;
	[SerializeField]
	private string overrideSeedId;

	private GameObject[] parts;

	[SerializeField]
	private GameObject baseMovementsObject;

	[SerializeField]
	private MobAdvancedMover.Stage movementStage;

	[SerializeField]
	private MobAdvancedMover.Stage shootingStage;

	static int shootHash = Animator.StringToHash ("Shoot");
	static int stopShootHash = Animator.StringToHash ("StopShoot");
	static int idleHash = Animator.StringToHash ("Idle");

	private Animator animator;

	private IMobMovement[] movements;
	private ISpawnerLogic spawner;

	private int seed;

	private void Start ()
	{
		animator = GetComponentInChildren<Animator> ();
		spawner = GetComponentInChildren<ISpawnerLogic> ();
		movements = baseMovementsObject.GetComponents<IMobMovement> ();
	}

	public void PoolAwake (bool firstTime)
	{}

	public void PoolStart (bool firstTime)
	{
		// A per-name seed that SetupBullet increments per bullet, so each bullet's LineRandomizer
		// gets a different seed.
		seed = Singleton<Seeder>.GetInstance ().GetSeed (gameObject.name);
		spawner.SetSpawnCallback (SetupBullet);
		GetComponentInChildren<FourierRandomizer> ().SetSeed (Singleton<Seeder>.GetInstance ().GetSeed (overrideSeedId));
		GenerateBody ();

		animator.Play (idleHash, 1);
	}

	public void PoolOnDestroy (bool realDestroy)
	{}

	public MobAdvancedMover.Stage[] GetStages ()
	{
		// The callbacks are reassigned on every call, replacing earlier ones.
		shootingStage.PlayForward = delegate {
			StartFire ();
		};
		movementStage.PlayForward = delegate {
			StopFire ();
		};

		return new[]{ movementStage, shootingStage };
	}

	public Vector3 Path (float time)
	{
		var final = Vector3.zero;
		foreach (var movement in movements)
		{
			final += movement.Path (time);
		}

		return final;
	}

	public bool IsKilledHere (Vector3 position)
	{
		// A mob counts as killed once its z drops below 0.
		return position.z < 0;
	}

	private void GenerateBody ()
	{
		// Holds dragonLeght body parts plus one tail; the last index is spawned from tailSpawner.
		parts = new GameObject[dragonLeght + 1];

		var auxSortingOrder = GetComponentInChildren<SpriteRenderer> ().sortingOrder;

		var mob = GetComponent<Mob> ();

		for (int i = 0; i < parts.Length; i++)
		{
			GameObject part = i < parts.Length - 1 ? bodySpawner.SpawnMob () : tailSpawner.SpawnMob ();

			var die = part.GetComponent<DieAfterMobs> ();
			// With dieDelay 0.1, part 0 waits 0.1 and part 1 waits 0.2; the time lag below grows
			// the same way, so moveDelay 0.2 gives -0.2, then -0.4.
			die.delay = dieDelay + dieDelay * i;
			die.SetupMobs (new Mob[]{ mob });

			part.GetComponent<MobMover> ().timeDisplacement = (moveDelay + moveDelay * i) * -1;

			// The head at sorting order s covers part 0 at s-1, which covers part 1 at s-2, and so
			// on down the chain.
			part.GetComponentInChildren<SpriteRenderer> ().sortingOrder = auxSortingOrder - 1 - i;

			parts [i] = part;
		}
	}

	void SetupBullet (GameObject mob)
	{
		var rando = mob.GetComponent<LineRandomizer> ();
		rando.SetSeed (seed);
		seed++;
	}

	void StartFire ()
	{
		
		WwiseEventManager.SendSFXEvent (ACTION_A, gameObject, true);

		animator.ResetTrigger (stopShootHash);
		animator.SetTrigger (shootHash);

		// The spawner is disabled and cleared before it is re-enabled, so each shooting stage
		// starts from an emptied spawner.
		spawner.DisableSpawner ();
		spawner.Clear ();
		spawner.EnableSpawner ();
	}

	void StopFire ()
	{
		animator.SetTrigger (stopShootHash);

		spawner.DisableSpawner ();
		spawner.Clear ();
	}
}
