/*
 * At Start, gives every drop in the sibling Dropper whose prefab is ghostGiftPrefab the shared
 * static probability.
 */
using UnityEngine;
using TaldeDex;

[RequireComponent(typeof(Dropper))]
public class GhostGiftProbability : MonoBehaviour
{
    [GameDesignParam("MOBS", Help = "Set the probability of the dropper to be a ghost.")]
    static float ghostGiftProbability = 0.08f;

    [SerializeField]
    GameObject ghostGiftPrefab;

    /// <summary>
    /// A static constructor runs once, before the class is first used, so the static parameters are
    /// processed before any Start reads them.
    /// </summary>
    static GhostGiftProbability()
    {
        RemoteGameDesign.ProcessStaticParams(typeof(GhostGiftProbability));
    }
    
    void Start()
    {
        Dropper dropper = GetComponent<Dropper>();
        foreach (var drop in dropper.drops)
        {
            if(drop.prefab == ghostGiftPrefab)
            {
                drop.probability = ghostGiftProbability;
            }
        }
    }
}
