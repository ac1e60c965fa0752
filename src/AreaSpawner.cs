/*
 * Builds level geometry along the world z axis from prefabs taken off an AreasQueue. SpawnNext
 * dequeues a prefab and routes it by its Area initializer to the initial, last, boss or plain
 * path. Every path ends in SpawnArea, which instantiates the prefab, follows its random chain of
 * follow-up prefabs and parents each piece under the level object. Each path returns the z length
 * it used, so the caller can pass position plus that length to the next call, and the three Action
 * fields report spawned floors to subscribers.
 */
using System;
using System.Collections.Generic;

using UnityEngine;

using Random = UnityEngine.Random;

using TaldeDex;

public class AreaSpawner : MonoBehaviour
{
	/// <summary>
	/// Holds the spawned pieces of one chain in spawn order; with an empty array both properties
	/// throw IndexOutOfRangeException.
	/// </summary>
	public struct GeneratedData
	{
		public GameObject[] areas;

		public GameObject firstArea { get { return this.areas[0]; } }
		public GameObject lastArea { get { return this.areas[this.areas.Length - 1]; } }
	}

    [TaldeDex.GameDesignParam("LEVEL", "", Help = "How much HP a boss gains when finish a level.")]
    private static int additionalBossLifePerFight = 15;

	LevelInfo info;

	/// <summary>
	/// Runs once before the type is first used and hands it to RemoteGameDesign, so the static
	/// GameDesignParam field is processed before any boss is spawned.
	/// </summary>
	static AreaSpawner()
	{
        RemoteGameDesign.ProcessStaticParams(typeof(AreaSpawner));
	}

	/// <summary>
	/// No-op defaults let the spawn methods invoke these without null checks.
	/// </summary>
	public System.Action<Floor> onInitialFloor = delegate( Floor a ) { };
	public System.Action<Floor> onLastFloor = delegate( Floor a ) { };
	public System.Action<Floor> onNewFloor = delegate( Floor a ) { };

	void Awake()
	{
		this.info = GetComponent<LevelInfo>();
	}

	public void ResetState()
	{
        
    }

	public float SpawnNext(float position, AreasQueue queue)
	{
        GameObject prefab = queue.Dequeue();

		switch( prefab.GetComponent<Area>().initializer )
		{
			case Area.Initializer.Initial : return this.SpawnInitialArea( position, info.GetLevelNbr() == 1, prefab );
			case Area.Initializer.Last : return this.SpawnLastArea( position, prefab );
			// The boss path dequeues two more prefabs itself, so one boss entry consumes three
			// queue items.
			case Area.Initializer.Boss : return this.SpawnBossArea ( position, prefab, queue );
			default : return this.SpawnArea( prefab, Vector3.forward * position );
		}
	}

	public float SpawnArea( GameObject prefab, Vector3 position, out GeneratedData data )
	{
		data = new GeneratedData();
		
		List<GameObject> areas = new List<GameObject>();
		
		float length = 0;
		while( prefab )
		{
			// Example: at position z 100, a first piece with preGap 1, size.y 10 and postGap 2
			// goes to z 101 and length becomes 13, so the next piece starts at z 113 plus its own
			// preGap.
			GameObject go = Pool.Instantiate( prefab, position + Vector3.forward * ( length + prefab.GetComponent<Area>().preGap ), Quaternion.identity );

			go.transform.SetParent( info.GetLevel().transform );
			go.name = prefab.name;
			
			foreach( Floor floor in go.GetComponentsInChildren<Floor>() )
			{
				this.onNewFloor( floor );
			}
			
			areas.Add( go );
			
			Area area = go.GetComponent<Area>();

			length += area.GetSize().y + area.postGap + area.preGap;

			// The chain stops at the first piece with no follow-up prefabs; otherwise one is drawn
			// with the level's random generator.
			if ( area.nextAreaPrefab.Length > 0 )
			{
                prefab = area.nextAreaPrefab[info.random.Range(0, area.nextAreaPrefab.Length)];
			}
			else
			{
				prefab = null;
			}
		}

		data.areas = areas.ToArray();
		
		return length;
	}

	public float SpawnArea( GameObject prefab, Vector3 position )
	{
		GeneratedData data;
		return this.SpawnArea( prefab, position, out data );
	}

	public float SpawnInitialArea( float position, bool firstLevel, GameObject initialArea )
	{
		GeneratedData data;
		float length = this.SpawnArea( initialArea, Vector3.forward * position, out data );
		this.onInitialFloor( data.firstArea.GetComponentInChildren<Floor>() );

		CheckpointLine checkpointLine = data.firstArea.GetComponentInChildren<CheckpointLine>();
		// A checkpoint is set up on every level except level 1.
		if( checkpointLine && !firstLevel )
		{
			checkpointLine.SetupCheckpoint();
		}

		return length;
	}

	public float SpawnLastArea( float position, GameObject lastArea )
	{
		GeneratedData data;
		float length = this.SpawnArea( lastArea, Vector3.forward * position, out data );

		Area lastAreaComponent = data.lastArea.GetComponent<Area>();

		// Only the final piece of the chain gets keepOnFirstClean.
		lastAreaComponent.keepOnFirstClean = true;

		this.onLastFloor( lastAreaComponent.GetComponentInChildren<Floor>() );

		return length;
	}

	public float SpawnBossArea( float position, GameObject preBridgePrefab, AreasQueue queue )
    {
        float positionStart = position;

        // Spawn the pre-bridge area
        GameObject area, preBridge, bossArea, postBridge;

        GeneratedData data;

        position += this.SpawnArea(preBridgePrefab, Vector3.forward * position, out data);
        preBridge = data.firstArea;
        area = queue.Dequeue();

		// Spawn the boss area
        position += this.SpawnArea(area, Vector3.forward * position, out data);
        bossArea = data.firstArea;
        area = queue.Dequeue();

		// Spawn the post-bridge area
		position += this.SpawnArea(area, Vector3.forward * position, out data);
        postBridge = data.firstArea;

		BossHandler bossHandler = bossArea.GetComponentInChildren<BossHandler>();

        if ( bossHandler )
        {
            // Example: with the parameter at 15 and GetBossNumberByType returning 2, the boss gets
            // 30 extra life.
            bossHandler.bossAdditionalLife = additionalBossLifePerFight *
                LevelInfo.GetInstance().GetBossNumberByType();

            bossHandler.preBridge = preBridge.GetComponent<Area>();
            bossHandler.postBridge = postBridge.GetComponent<Area>();
            bossHandler.bossArea = bossArea.GetComponent<Area>();

            preBridge.AddComponent<ActivateBossFollowables>().bossHandler = bossHandler;
        }

		// Reports the pre-bridge's floor, not the boss area's, as the last floor.
		this.onLastFloor( preBridge.GetComponentInChildren<Floor>() );

		// Sum of the three chain lengths.
		return position - positionStart;
	}
}
