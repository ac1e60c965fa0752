/*
 * Keeps a target count of pooled bullets for each prefab and fills the pool toward it over several
 * frames. Add and Clear edit a dictionary keyed by prefab instance ID and raise the updated flag.
 * UpdateStacks starts StackBullets only when none is running; it creates each prefab's shortfall,
 * hides and queues the copies, then hands them all to Pool.Destroy. Clear also runs whenever the
 * LevelGenerator found in Start begins generating.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class BulletStack : Singleton<BulletStack>
{
	private const int maxDelayMs = 25;
	public struct StackSpecs
	{
		public GameObject prefab;
		public int amount;
	}
	bool running;
	Dictionary<int, StackSpecs> stacks;
	LevelGenerator generator;
	bool updated = true;

	protected override void Awake()
	{
		base.Awake();
		stacks = new Dictionary<int, StackSpecs>();
	}

	void Start()
	{
		generator = FindObjectOfType<LevelGenerator>();
		generator.onStartGeneration += Clear;
	}

	protected override void OnDestroy()
	{
		base.OnDestroy();
		if (generator)
		{
			generator.onStartGeneration -= Clear;
		}
	}

	public void Add(GameObject prefab, int amount)
	{
		int id = prefab.GetInstanceID();
		updated = true;
		// StackSpecs is a struct, so the changed copy has to be written back into the dictionary.
		if (stacks.TryGetValue(id, out StackSpecs stack))
		{
			stack.amount += amount;
			stacks[id] = stack;
		}
		else
		{
			stack = new StackSpecs();
			stack.prefab = prefab;
			stack.amount = amount;
			stacks[id] = stack;
		}
	}

	public void Clear()
	{
		foreach (var item in stacks)
		{
			Pool.DoFreePrefabPool(item.Value.prefab);
		}
		stacks.Clear();
		updated = true;
	}

	public void UpdateStacks()
	{
		if (!running)
		{
			StartCoroutine(StackBullets());
		}
	}

	IEnumerator StackBullets()
	{
		running = true;
		updated = false;
		yield return null;
		var lastYield = System.DateTime.Now;
		var bullets = new Queue<GameObject>();
		// Iterates a snapshot because Add or Clear may change the dictionary during the yields,
		// which would break a live enumeration.
		foreach (var pair in new List<KeyValuePair<int, StackSpecs>>(stacks))
		{
			StackSpecs specs = pair.Value;
			// Only the shortfall is created: an amount of 10 with 4 reported available makes 6,
			// and a negative result skips the loop.
			int amount = specs.amount - Pool.GetAvailableAmount(specs.prefab);
			for (int i = 0; i < amount; ++i)
			{
				var bulletSpawn = Pool.Instantiate(specs.prefab);
				bulletSpawn.SetActive(false);
				bullets.Enqueue(bulletSpawn);
				var now = System.DateTime.Now;
				if ((now - lastYield).Milliseconds > maxDelayMs)
				{
					lastYield = now;
					yield return null;
				}
			}
			// The stacks changed during this run, so this batch is discarded and the work starts
			// over from the new stacks.
			if (updated)
			{
				DestroyBulletsInQueue(bullets);
				StartCoroutine(StackBullets());
				yield break;
			}
		}
		DestroyBulletsInQueue(bullets);
		running = false;
	}

	void DestroyBulletsInQueue(Queue<GameObject> bullets)
	{
		while (bullets.Count > 0)
		{
			Pool.Destroy(bullets.Dequeue());
		}
	}
}
