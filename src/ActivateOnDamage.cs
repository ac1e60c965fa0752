/*
 * Turns any damage taken into a forced activation of the SpawnerObject on the same GameObject, and
 * reports two inspector flags about bullet reflection to whoever asks.
 */
using UnityEngine;

public class ActivateOnDamage : MonoBehaviour, IDamageReceptor
{
    SpawnerObject spawner;

    [SerializeField]
    bool reflectBullets;

    [SerializeField]
    bool randomReflection;

    private void Awake()
    {
        spawner = GetComponent<SpawnerObject>();
    }

    public void OnDamage(float damage, GameObject dealer)
    {
        spawner.ForceActivateSpawner();
    }

    public bool ReflectBullets()
    {
        return reflectBullets;
    }

    public bool RandomReflection()
    {
        return randomReflection;
    }
}
