/*
 * Trigger volume that forwards each collider's entry and exit to every IAreaActivable component on
 * the same object, with a firstTime flag for the first entry or exit since the last reset. It also
 * measures its footprint from its child Floors, gates itself by level number, and reads boss
 * tuning from a child Spawner when a child BossHandler exists. It is pooled: PoolAwake subscribes
 * Replay to the replay event, PoolStart resets the flags through Replay, and PoolOnDestroy
 * unsubscribes.
 */
using TaldeDex;
using UnityEngine;

// Zona que puede decidir la creación de nuevas zonas (vía WorldGenerator), y la destrucción de líneas (vía FloorGenerator).
public class Area : MonoBehaviour, IPoolable
{
    public bool validAsLastArea = true; // Validez de la zona como última zona.
    [SerializeField]
    private int firstLevel; // Nivel mínimo de generación de la zona en concreto.
    public GameObject [] nextAreaPrefab; // Listado de las posibles zonas siguientes.
    public float preGap, postGap; // Espacio vacío entre las zonas para el scroll.

    public enum Initializer { Default, Initial, Last, Boss };
    public Initializer initializer;
    public bool keepOnFirstClean;

    private bool activated; // Bool que selecciona si hay que avisar a los IAreaActivable, para evitar redundancia.
    private bool deactivated;
    private bool playerActivated;
    private bool playerDeactivated;
    /// <summary>
    /// Footprint on the ground plane, built from x and z; zero means it has not been measured yet.
    /// </summary>
    private Vector2 cachedSize;

    private void OnTriggerEnter(Collider collider)
    {
        // A collider counts as the player only if it carries an Avatar whose isPlayerControlled is
        // set; any other collider fires only the general callbacks.
        bool player = collider.GetComponent<Avatar>() && collider.GetComponent<Avatar>().isPlayerControlled;

        foreach (IAreaActivable activable in GetComponents<IAreaActivable>())
        {
            // firstTime is true only while no collider has entered since the last reset; the
            // player callback uses its own flag, so a player entering after an enemy still gets
            // firstTime true.
            activable.OnActivation(collider.gameObject, !activated);
            if (player) activable.OnPlayerActivation(collider.gameObject, !playerActivated);
        }

        // Flags are set after the loop so that every activable in this call sees the same
        // firstTime value.
        activated = true;
        playerActivated |= player;
    }

    private void OnTriggerExit(Collider collider)
    {
        bool player = collider.GetComponent<Avatar>() && collider.GetComponent<Avatar>().isPlayerControlled;

        foreach (IAreaActivable activable in GetComponents<IAreaActivable>())
        {
            activable.OnDeactivation(collider.gameObject, !deactivated);
            if (player) activable.OnPlayerDeactivation(collider.gameObject, !playerDeactivated);
        }

        deactivated = true;
        playerDeactivated |= player;
    }

    public void PoolAwake( bool firstTime )
    {
        // Subscribed on pool wake and removed in PoolOnDestroy, so a pooled area resets its flags
        // whenever a replay starts.
        EventDispatcher.onStartReplay += Replay;
    }

    public void PoolStart( bool firstTime )
    {
        // Clears the flags on each reuse from the pool, so the first entry of the new use is again
        // reported as the first.
        Replay();
    }

    public void PoolOnDestroy( bool realDestroy )
    {
        EventDispatcher.onStartReplay -= Replay;
    }

    private void Replay()
    {
        activated = false;
        playerActivated = false;
        deactivated = false;
        // Like the others this is reset to false, so the next player exit gets firstTime true.
        playerDeactivated = false;
    }

    public Vector2 GetSize()
    {
        // Measured once and then cached; with no Floor children the size stays zero and is
        // measured again on every call.
        if (cachedSize == Vector2.zero)
        {
            Rect totalArea = new Rect();
            Floor[] floors = GetComponentsInChildren<Floor>( true );
            foreach ( Floor floor in floors )
            {
                // Size in world units, e.g. a 10 by 4 floor with 2 by 2 tiles gives a 20 by 8
                // rectangle.
                float width = floor.width * floor.tileSize.x;
                float height = floor.height * floor.tileSize.y;
                // Starts one tile left and one tile back from tile (0,0), then adds the floor's
                // local position so that floors are placed relative to one another.
                Vector3 tilePos = floor.GetTilePosition( 0, 0 ) - Vector3.right * floor.tileSize.x - Vector3.forward * floor.tileSize.y + floor.transform.localPosition;
                Rect area = new Rect( tilePos.x, tilePos.z, width, height );
                // The first floor seeds the rectangle; the following ones grow it to the union of
                // all bounds.
                if ( totalArea.size == Vector2.zero )
                {
                    totalArea = area;
                }
                else
                {
                    totalArea.xMin = Mathf.Min( area.xMin, totalArea.xMin );
                    totalArea.xMax = Mathf.Max( area.xMax, totalArea.xMax );
                    totalArea.yMin = Mathf.Min( area.yMin, totalArea.yMin );
                    totalArea.yMax = Mathf.Max( area.yMax, totalArea.yMax );
                }
            }

            cachedSize = totalArea.size;
        }
        return cachedSize;
    }

    public bool IsValid(LevelInfo info)
    {
        // Valid from firstLevel on: with firstLevel 3, level 2 is rejected and levels 3 and up are
        // accepted.
        return firstLevel <= info.GetLevelNbr();
    }

	public float GetBossProbability()
	{
		// The boss values are read only when a BossHandler is found; without one, or without a
		// Spawner, the result is 0 and a log line is written. The Equals(null) test also catches
		// destroyed Unity objects.
		BossHandler bossHandler = transform.GetComponentInChildren<BossHandler> ();
		if (bossHandler != null && !bossHandler.Equals (null)) {
			Spawner spawner = transform.GetComponentInChildren<Spawner> ();
			if (spawner != null && !spawner.Equals (null)) {
				return spawner.GetBossProbability ();
			} else {
				Log.e ("Area.cs: Spawner not found.");
				return 0;
			}
		} else {
			Log.w ("Area.cs: Trying to get boss probability from area with no BossHandler.");
			return 0;
		}
	}

	/// <summary>
	/// Same lookup as GetBossProbability, returning the spawner's initial step count, or 0 when
	/// either component is missing.
	/// </summary>
	public int GetBossStepsToBossInit()
	{
		BossHandler bossHandler = transform.GetComponentInChildren<BossHandler> ();
		if (bossHandler != null && !bossHandler.Equals (null)) {
			Spawner spawner = transform.GetComponentInChildren<Spawner> ();
			if (spawner != null && !spawner.Equals (null)) {
				return spawner.GetBossStepInit ();
			} else {
				Log.e ("Area.cs: Spawner not found.");
				return 0;
			}
		} else {
			Log.w ("Area.cs: Trying to get boss steps to boss init from area with no BossHandler.");
			return 0;
		}
	}

	/// <summary>
	/// Same lookup, returning the spawner's step increment.
	/// </summary>
	public int GetBossStepsToBossInc()
	{
		BossHandler bossHandler = transform.GetComponentInChildren<BossHandler> ();
		if (bossHandler != null && !bossHandler.Equals (null)) {
			Spawner spawner = transform.GetComponentInChildren<Spawner> ();
			if (spawner != null && !spawner.Equals (null)) {
				return spawner.GetBossStepInc ();
			} else {
				Log.e ("Area.cs: Spawner not found.");
				return 0;
			}
		} else {
			Log.w ("Area.cs: Trying to get boss steps to boss inc from area with no BossHandler.");
			return 0;
		}
	}

	/// <summary>
	/// Same lookup, returning the spawner's step cap.
	/// </summary>
	public int GetBossStepsToBossCap()
	{
		BossHandler bossHandler = transform.GetComponentInChildren<BossHandler> ();
		if (bossHandler != null && !bossHandler.Equals (null)) {
			Spawner spawner = transform.GetComponentInChildren<Spawner> ();
			if (spawner != null && !spawner.Equals (null)) {
				return spawner.GetBossStepCap ();
			} else {
				Log.e ("Area.cs: Spawner not found.");
				return 0;
			}
		} else {
			Log.w ("Area.cs: Trying to get boss steps to boss cap from area with no BossHandler.");
			return 0;
		}
	}
}
