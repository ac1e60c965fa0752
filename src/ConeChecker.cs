using UnityEngine;

/// <summary>
/// A vision cone on the ground plane, along this object's forward. A Shoot cone makes the avatar
/// fire by itself; a Move cone keeps a tap from moving while something is in sight.
/// </summary>
public class ConeChecker : MonoBehaviour
{
	public enum Type { Shoot, Move }

	public Type type;

	/// <summary>
	/// Degrees from forward to each side of the cone.
	/// </summary>
	[SerializeField]
	private float angle = 30f;
	[SerializeField]
	private float range = 24f;

	/// <summary>
	/// True when any live shootable is within range and angle.
	/// </summary>
	public bool AreEnemiesInRange()
	{
		Vector3 forward = transform.forward;
		forward.y = 0f;
		forward = forward.normalized;
		float minCos = Mathf.Cos(angle * Mathf.Deg2Rad);

		foreach (GameObject shootable in Singleton<ShootableSet>.GetInstance().Set)
		{
			if (shootable == null || !shootable.activeInHierarchy)
			{
				continue;
			}

			Vector3 delta = shootable.transform.position - transform.position;
			delta.y = 0f;
			float distance = delta.magnitude;
			if (distance > range)
			{
				continue;
			}
			// A target right on the cone's origin counts as in sight.
			if (distance == 0f || (forward.x * delta.x + forward.z * delta.z) / distance >= minCos)
			{
				return true;
			}
		}
		return false;
	}
}
