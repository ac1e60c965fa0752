/*
 * No-op animator for spawners that need no open or close animation.
 */
using UnityEngine;

public class EmptySpawnerAnimator : MonoBehaviour, ISpawnerAnimator
{
	public void Activate()
	{
	}

	public void Deactivate()
	{
	}

	public void Clear()
	{
	}
}
