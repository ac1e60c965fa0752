using UnityEngine;

public class SpaceTimey : MonoBehaviour, IKillable, IPoolable
{
	[SerializeField]
	private GameObject dieFxPrefab;

	private bool dead = false;

	public void PoolAwake(bool firstTime)
	{
		dead = false;
	}

	public void PoolStart(bool firstTime)
	{
	}

	public void PoolOnDestroy(bool realDestroy)
	{
		OnDestroy();
	}

	/// <summary>
	/// PoolOnDestroy also reaches this; if Kill never ran, removal is reported as
	/// SpaceTimeyDie(false).
	/// </summary>
	void OnDestroy()
	{
		if (!dead)
		{
			// Si destrui o mato al minion pierdo la vida
			dead = true; //Tengo que setearle true para no repetir el loose
			EventDispatcher.SpaceTimeyDie(false);
		}
	}

	public void Kill(bool killedByDamage)
	{
		// The dead flag makes Kill act once; later calls return here.
		if (dead)
		{
			return;
		}
		dead = true;
		if (killedByDamage && dieFxPrefab)
		{
			GameObject go = Pool.Instantiate(dieFxPrefab, transform.position, transform.rotation);
			// The effect takes this object's parent, so it stays in place when this object is
			// pooled away.
			go.transform.SetParent(transform.parent);
		}
		EventDispatcher.SpaceTimeyDie(killedByDamage);
		Pool.Destroy(gameObject);
	}
}
