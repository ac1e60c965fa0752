/*
 * Singleton that reparents GameObjects under its own transform and tracks them in a list, skipping
 * duplicates on add.
 */
using System.Collections.Generic;
using UnityEngine;

public class GameCanvas : Singleton<GameCanvas>
{
	List<GameObject> children = new List<GameObject>();

	public void AddChild(GameObject go)
	{
		go.transform.SetParent(transform);
		if (!Contains(go))
		{
			children.Add(go);
		}
	}

	public void RemoveChild(GameObject go)
	{
		go.transform.SetParent(null);
		children.Remove(go);
	}

	public bool Contains(GameObject go)
	{
		return children.Contains(go);
	}
}
