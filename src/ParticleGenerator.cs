/*
 * Spawns random pooled particle prefabs around this object at a jittered rate. Start turns
 * amountPerSecond and amountDeviation into a period and a jitter. Update adds up elapsed time and
 * spawns one particle each time the drawn interval passes. ResetTime then draws the next interval.
 * Particles are parented either to this object or to a shared scene object that is found or
 * created by name.
 */
using UnityEngine;
using System;
using TaldeDex;

public class ParticleGenerator : MonoBehaviour, IPoolable
{
    private const string PARTICLES_PARENT_NAME = "ParticlesParent";

    [SerializeField]
    private GameObject[] particles;
    [SerializeField]
    private Vector3 displacement;
    [SerializeField]
    private float randomDistance;
    [SerializeField]
    private float amountPerSecond;
    [SerializeField]
    private float amountDeviation;
    [SerializeField]
    private bool worldSpace;
    [SerializeField]
    private bool unscaledTime;
    [SerializeField]
    private string parentNameOverride;

    private float particlePeriod;
    private float particleDeviation;
    private float nextParticleTime;
    private float currentTime;
    /// <summary>
    /// The enabled state seen in Awake is restored whenever the pool wakes the object, so a reused
    /// object starts as it was set in the scene.
    /// </summary>
    private bool awakeEnabled;

    private Transform particlesParent;

    void Awake()
    {
        awakeEnabled = enabled;
    }

    // Use this for initialization
    void Start ()
    {
        // Example: 4 per second gives a period of 0.25 s, and a deviation of 0.2 gives a jitter of
        // 0.05 s, so intervals fall between 0.2 and 0.3 s.
        particlePeriod = 1f / amountPerSecond;
        particleDeviation = particlePeriod * amountDeviation;

        if (worldSpace)
        {
            GameObject go;
            // An empty or null override falls back to the default parent name.
            if (parentNameOverride != null && parentNameOverride.Length > 0)
            {
                go = GameObject.Find(parentNameOverride);
            }
            else
            {
                go = GameObject.Find(PARTICLES_PARENT_NAME);
            }

            if (go == null)
            {
                // If the name searched for is not found, a new object with the default name is
                // made, even when an override name was set.
                go = new GameObject(PARTICLES_PARENT_NAME);
            }

            particlesParent = go.transform;
        }
        else
        {
            particlesParent = transform;
        }
    }

    public void PoolStart(bool firstTime)
    {
        ResetTime();
    }

    public void PoolAwake(bool firstTime)
    {
        enabled = awakeEnabled;
    }

    public void PoolOnDestroy(bool realDestroy)
    {
    }

    // Update is called once per frame
    void Update ()
    {
        currentTime += unscaledTime ? Time.unscaledDeltaTime : Time.deltaTime;

        // At most one particle spawns per frame, and leftover time is dropped by the reset. Rates
        // above the frame rate therefore cannot be reached.
        if (currentTime > nextParticleTime)
        {
            ResetTime();
            SpawnParticle();
        }
    }

    private void ResetTime()
    {
        currentTime = 0;
        nextParticleTime = UnityEngine.Random.Range(particlePeriod - particleDeviation, particlePeriod + particleDeviation);
    }

    private void SpawnParticle()
    {
        // The integer Range excludes its upper bound, so any index in the array can be picked.
        GameObject particle = particles[UnityEngine.Random.Range(0, particles.Length)];

        Vector3 randomOffset = displacement + UnityEngine.Random.insideUnitSphere * randomDistance;

        // The spawn point is in world space. SetParent keeps that world position.
        GameObject instance = Pool.Instantiate(particle, transform.position + randomOffset, Quaternion.identity);

        instance.transform.SetParent(particlesParent);
    }
}
