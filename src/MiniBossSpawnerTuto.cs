/*
 * Spawns tutoMobPrefab instead of the base prefab while a TutorialManager exists and the named
 * checkpoint has not been reached. A missing tutorial prefab or an empty checkpoint name falls
 * back to the base choice, which is checked again on every spawn.
 */
using UnityEngine;
using TaldeDex;

public class MiniBossSpawnerTuto : MiniBossSpawner
{
    [SerializeField]
    private GameObject tutoMobPrefab;
    [SerializeField]
    private string incompletedCheckpoint = string.Empty;

    protected override GameObject GetMobPrefab()
    {
        if(tutoMobPrefab != null && 
           TutorialManager.GetInstance() != null && 
           !string.IsNullOrEmpty(incompletedCheckpoint) && 
           !TutorialManager.GetInstance().WasItReachedCheckpoint(incompletedCheckpoint))
        {
            return tutoMobPrefab;
        }

        return base.GetMobPrefab();
    }
}
