/*
 * On rewind end or restart, with probability respawnChance, calls Clear on every Grabbable under
 * this object so that taken items come back.
 */
using UnityEngine;
using TaldeDex;

public class GrabbableReset : MonoBehaviour 
{
    [GameDesignParam("LEVEL", Help = "Respawn probability.")]
    static float respawnChance = 1f;

    static GrabbableReset()
    {
        RemoteGameDesign.ProcessStaticParams(typeof(GrabbableReset));
    }

	void Awake ()
	{
		EventDispatcher.onEndRewind += EndRewind;
        EventDispatcher.onRestart += EndRewind;
	}
	
	void OnDestroy ()
	{
		EventDispatcher.onEndRewind -= EndRewind;
        EventDispatcher.onRestart -= EndRewind;
	}
	
	void EndRewind ()
	{
        // Random.value lies between 0 and 1, so a chance of 0 never respawns and the default of 1
        // respawns on almost every call.
        float random = UnityEngine.Random.value;

        if(random < respawnChance)
        {
            foreach (Grabbable item in GetComponentsInChildren<Grabbable>())
            {
                item.Clear();
            }
        }
	}
}
