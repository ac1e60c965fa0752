/*
 * Shakes the camera through CameraManager when the sibling Mob raises onDie. It uses the explosion
 * shake or the normal shake depending on explotionShake, and passes realtime through. The handler
 * is attached in PoolStart.
 */
using UnityEngine;

[RequireComponent(typeof(Mob))]
public class ShakeCameraOnDie : MonoBehaviour, IPoolable
{
	[SerializeField]
	private bool explotionShake = true;
	[SerializeField]
	private bool realtime;
	CameraManager cameraManager;

	void Start()
	{
		cameraManager = Singleton<CameraManager>.GetInstance();
	}

	public void PoolStart(bool firstTime)
	{
		GetComponent<Mob>().onDie += Shake;
	}

	public void PoolAwake(bool firstTime)
	{
	}

	public void PoolOnDestroy(bool realDestroy)
	{
	}

	void Shake(Mob mob, bool killedByDamage)
	{
		if (explotionShake)
		{
			cameraManager.ExplotionShakeCamera(realtime);
		}
		else
		{
			cameraManager.ShakeCamera(realtime);
		}
	}
}
