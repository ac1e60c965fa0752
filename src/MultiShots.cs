/*
 * Each time the object leaves the pool, spawns numberOfPellets pooled pellets at its own position.
 */
using UnityEngine;


public class MultiShots : MonoBehaviour, IPoolable {

    [SerializeField]
    int numberOfPellets; //how many times will this shoot
    [SerializeField]
    GameObject pellet; //the little bullets
	
    public void PoolStart(bool firstTime)
    {
        for (int i = 0; i < numberOfPellets; ++i)
        {
            GameObject instance = Pool.Instantiate(pellet, transform.position, Quaternion.identity);
            // Parenting to this object's parent makes the pellets its siblings rather than its
            // children.
            instance.transform.SetParent(this.transform.parent);
        }
    }

    public void PoolAwake( bool firstTime )
    {
        
    }

    public void PoolOnDestroy(bool realDestroy)
    {
        
    }
}
