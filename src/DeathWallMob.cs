/*
 * Builds a wall across the playable floor from one face piece and several body pieces, then
 * returns itself to the pool. A seeded random picks the face's column. Each DieAfterMobs piece is
 * linked to its neighbour, so the deaths travel outward from the face with delayBetweenDeaths
 * between them. Every piece also gets an AlterTimeOnDeath action. The seed combines the Seeder
 * value for this object's name with the z position.
 */
using System;
using UnityEngine;
using TaldeDex;

public class DeathWallMob : MonoBehaviour, IPoolable {
	
	[SerializeField]
	private GameObject face;
	[SerializeField]
	private GameObject bodyPart;
	[SerializeField] 
	private float 	delayBetweenDeaths = 0f;
	
	private LevelInfo levelInfo;
	
	void Start() {
		levelInfo = Singleton<LevelInfo>.GetInstance();
	}
	
	public void PoolAwake(bool firstTime){}
	
	public void PoolStart(bool firstTime) {
		Floor floor = levelInfo.GetPlayableFloor(transform.position);
		int wallWidth = floor.width;
        int seed = Singleton<Seeder>.GetInstance().GetSeed( gameObject.name );
		// The z position is truncated to an int before multiplying, so a wall at z 0 always gets
		// seed 0.
		System.Random rand = new System.Random(seed * (int)transform.position.z);

		GameObject[] wallBodyParts = new GameObject[wallWidth];

		int faceIndex = rand.Next(0, wallWidth);
		for( int i = 0; i < wallWidth; i++ ) {
			// Centres the columns on the floor. With width 5, integer division gives 2, so sides
			// run from -2 to 2 tiles.
			float side = i-wallWidth/2;
			GameObject bodyOrFace;
			if( i == faceIndex ) {
				bodyOrFace = face;
			} else {
				bodyOrFace = bodyPart;
			}

			Vector3 initialPosition = new Vector3(floor.tileSize.x * side + floor.transform.position.x, 0, transform.position.z);
			GameObject mirroredBodyPart = Pool.Instantiate(bodyOrFace, initialPosition, Quaternion.identity);
			mirroredBodyPart.transform.SetParent(transform.parent);

			wallBodyParts[i] = mirroredBodyPart;
		}

		// Pieces at a higher index than the face each wait for the piece one lower, so deaths run
		// rightward from the face.
		for( int i = faceIndex; i < wallWidth; i++) {
			DieAfterMobs component = wallBodyParts[i].GetComponent<DieAfterMobs>();
			if( component != null ) {
				component.mobs[0] = wallBodyParts[i-1].GetComponent<Mob>();
				component.delay = delayBetweenDeaths;
			}
		}
		// Mirror of the loop above: pieces at a lower index wait for the piece one higher.
		for( int i = faceIndex; i >= 0; i--) {
			DieAfterMobs component = wallBodyParts[i].GetComponent<DieAfterMobs>();
			if( component != null ) {
				component.mobs[0] = wallBodyParts[i+1].GetComponent<Mob>();
				component.delay = delayBetweenDeaths;
			}
		}

		// The end column is on the side away from the face. For example, width 6 with the face at
		// 1 picks column 5, and a face at 4 picks column 0.
		int endPontInFloor = faceIndex < wallWidth / 2 ? wallWidth - 1 : 0;
		for( int i = 0; i < wallWidth; i++) {
			AlterTimeOnDeath alterTimeOnDeath = wallBodyParts[i].GetComponent<AlterTimeOnDeath>();
			if( i == faceIndex ) {
				alterTimeOnDeath.actionOnDeath = AlterTimeOnDeath.Behaviour.Stop;
			} else if( i == endPontInFloor ) {
				alterTimeOnDeath.actionOnDeath = AlterTimeOnDeath.Behaviour.Start;
			} else {
				alterTimeOnDeath.actionOnDeath = AlterTimeOnDeath.Behaviour.Nothing;
			}
		}
		// The pieces are parented to this object's parent, so they stay when this spawner goes
		// back to the pool.
		Pool.Destroy(gameObject);
	}
	
	public void PoolOnDestroy(bool realDestroy){}
}
