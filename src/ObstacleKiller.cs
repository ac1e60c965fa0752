/*
 * Each physics step casts a ray along killVector, as long as its magnitude, against the Obstacles
 * layer. Any hit object carrying an ObstacleKillerReceptor is killed.
 */
using UnityEngine;

public class ObstacleKiller: MonoBehaviour
{
    [SerializeField] Vector3 killVector;
    [SerializeField] bool killByDamage;

    int obstacleLayer = -1;

    void FixedUpdate()
    {
        // The layer lookup is cached, with -1 meaning it has not been looked up yet.
        if(obstacleLayer == -1)
        {
            obstacleLayer = LayerMask.NameToLayer("Obstacles");
        }

        RaycastHit hit;
        if (Physics.Raycast(transform.position, killVector, out hit, killVector.magnitude, (1 << obstacleLayer)))
        {
            ObstacleKillerReceptor receptor = hit.collider.GetComponent<ObstacleKillerReceptor>();
            if(receptor)
            {
                receptor.Kill(killByDamage);
            }
        }
    }
}
