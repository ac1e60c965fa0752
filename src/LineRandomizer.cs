/*
 * Gives every LineMovement on the object a random horizontal direction, with y fixed at 0, and a
 * random speed. PoolAwake seeds the generator from Unity's random source or from the Seeder, and
 * PoolStart then draws the values from it.
 */
using UnityEngine;

[RequireComponent(typeof(LineMovement))]
public class LineRandomizer : MonoBehaviour, IPoolable {
    [SerializeField]
    private float linearMinSpeed, linearMaxSpeed;
    [SerializeField]
    private float linearDirectionXMin, linearDirectionXMax, linearDirectionZMin, linearDirectionZMax;

    //Seeder
    [SerializeField]
    private string overrideSeedId;
    [SerializeField]
    private bool randomSeed;

    System.Random randomGenerator;
    LineMovement[] lineMovements;
    private int seed;

    void Awake() {
        lineMovements = GetComponents<LineMovement>();
    }

    /// <summary>
    /// Relies on PoolAwake having run first, since only PoolAwake creates randomGenerator.
    /// </summary>
    public void PoolStart(bool firstTime) {
        foreach (LineMovement line in lineMovements) {
            // Direction X is drawn, then Z, then the speed; for a given seed this order fixes each
            // value.
            line.direction = new Vector3(GetRandomRange(linearDirectionXMin, linearDirectionXMax), 0, GetRandomRange(linearDirectionZMin, linearDirectionZMax));
            line.moveSpeed = GetRandomRange(linearMinSpeed, linearMaxSpeed);
        }
    }

    public void PoolAwake(bool firstTime) {
        if (randomSeed) {
            SetSeed(Random.Range(0, int.MaxValue));
        }
        else if (overrideSeedId.Length == 0) {
            SetSeed(Singleton<Seeder>.GetInstance().GetSeed(gameObject.name));
        }
        else {
            SetSeed(Singleton<Seeder>.GetInstance().GetSeed(overrideSeedId));
        }
    }

    public void PoolOnDestroy(bool realDestroy) {

    }

    private float GetRandomRange(float min, float max) {
        float seed = (float)randomGenerator.NextDouble();
        return seed * (max - min) + min;
    }

    private int GetRandomRange(int min, int max) {
        return randomGenerator.Next(min, max);
    }

    public void SetSeed(int newSeed) {
        seed = newSeed;
        randomGenerator = new System.Random(seed);
    }
}
