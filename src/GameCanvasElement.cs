/*
 * Registers its GameObject with the GameCanvas singleton in Awake and PoolAwake, and removes it in
 * OnDestroy and PoolOnDestroy. Each call is skipped when no GameCanvas instance exists. A repeated
 * add leaves only one list entry, because AddChild checks Contains.
 */
using UnityEngine;

public class GameCanvasElement : MonoBehaviour, IPoolable
{
	// Use this for initialization
	void Awake()
	{
		if (Singleton<GameCanvas>.GetInstance())
		{
			Singleton<GameCanvas>.GetInstance().AddChild(gameObject);
		}
	}

	void OnDestroy()
	{
		if (Singleton<GameCanvas>.GetInstance())
		{
			Singleton<GameCanvas>.GetInstance().RemoveChild(gameObject);
		}
	}

	public void PoolAwake(bool firstTime)
	{
		if (Singleton<GameCanvas>.GetInstance())
		{
			Singleton<GameCanvas>.GetInstance().AddChild(gameObject);
		}
	}

	public void PoolStart(bool firstTime)
	{
	}

	public void PoolOnDestroy(bool realDestroy)
	{
		if (Singleton<GameCanvas>.GetInstance())
		{
			Singleton<GameCanvas>.GetInstance().RemoveChild(gameObject);
		}
	}
}
