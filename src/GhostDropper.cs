/*
 * On finish, spawns a pooled ghost at this object's position and rotation when the level reports
 * being in hell, then gives the ghost's path randomizers fresh random seeds.
 */
using UnityEngine;

public class GhostDropper : MonoBehaviour, IFinisher
{
    public float probability = 0;
    public GameObject ghostPrefab;

    public void Finish(GameObject finisher = null)
    {
        if (Singleton<LevelInfo>.GetInstance().IsInHell())
        {
            GameObject ghost = Pool.Instantiate(ghostPrefab, transform.position, transform.rotation);
            SetupGhost(ghost);
        }
    }

    private void SetupGhost(GameObject ghost)
    {
        // Each randomizer is seeded only if the ghost has it, drawing from Unity's global random
        // generator.
        if(ghost.GetComponent<LineRandomizer>() != null)
            ghost.GetComponent<LineRandomizer>().SetSeed(Random.Range(0, int.MaxValue));

        if (ghost.GetComponent<FourierRandomizer>() != null)
            ghost.GetComponent<FourierRandomizer>().SetSeed(Random.Range(0, int.MaxValue));
    }
}
