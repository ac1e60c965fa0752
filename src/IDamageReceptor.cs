using UnityEngine;

/// <summary>
/// Receives damage from dealer.
/// </summary>
public interface IDamageReceptor
{
	void OnDamage(float damage, GameObject dealer);
}
