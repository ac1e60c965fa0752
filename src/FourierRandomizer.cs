/*
 * Fills every FourierMovement on the object with a random width, height and per-term x and y
 * parameter pairs, drawn from serialized ranges. The generator is reseeded in Awake and again in
 * each PoolAwake, either from Unity's random source or from the Seeder. PoolStart draws the values
 * from that generator, so it repeats the same sequence whenever the Seeder hands back the same
 * seed.
 */
using UnityEngine;

[RequireComponent(typeof(FourierMovement))]
public class FourierRandomizer : MonoBehaviour, IPoolable {
    [SerializeField]
    private float fourierMinWidth, fourierMaxWidth;
    [SerializeField]
    private float fourierMinHeigh, fourierMaxHeight;
    [SerializeField]
    private float fourierParamsMin, fourierParamsMax;
    //Seeder
    [SerializeField]
    private string overrideSeedId;
    [SerializeField]
    private bool randomSeed;

    System.Random randomGenerator;
    FourierMovement[] fourierMovements;
    private int seed;

    void Awake() {
        // randomSeed takes precedence; otherwise an empty overrideSeedId makes the GameObject name
        // the Seeder key. PoolAwake repeats this same choice.
        if (randomSeed) {
            SetSeed(Random.Range(0, int.MaxValue));
        }
        else if (overrideSeedId.Length == 0) {
            SetSeed(Singleton<Seeder>.GetInstance().GetSeed(gameObject.name));
        }
        else {
            SetSeed(Singleton<Seeder>.GetInstance().GetSeed(overrideSeedId));
        }
        fourierMovements = GetComponents<FourierMovement>();
    }

    public void PoolStart(bool firstTime) {
        // Values are drawn in this order for each component: width, height, the x pairs, then the
        // y pairs. Reordering changes the values a given seed produces.
        foreach (FourierMovement fourie in fourierMovements) {
            fourie.width = GetRandomRange(fourierMinWidth, fourierMaxWidth);
            fourie.height = GetRandomRange(fourierMinHeigh, fourierMaxHeight);

            for (int i = 0; i < fourie.xParams.Length; i++) {
                fourie.xParams[i] = new Vector2(GetRandomRange(fourierParamsMin, fourierParamsMax), GetRandomRange(fourierParamsMin, fourierParamsMax));
            }

            for (int i = 0; i < fourie.yParams.Length; i++) {
                fourie.yParams[i] = new Vector2(GetRandomRange(fourierParamsMin, fourierParamsMax),GetRandomRange(fourierParamsMin, fourierParamsMax));
            }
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

    /// <summary>
    /// Scales NextDouble in [0, 1) linearly: with min 2 and max 6, a draw of 0.25 gives 0.25 * 4 +
    /// 2 = 3.
    /// </summary>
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
