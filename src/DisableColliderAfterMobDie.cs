/*
 * Turns off every collider under this object as soon as any mob in mobs dies, and turns them back
 * on when the object is reused from the pool. Colliders are gathered once in Awake. Mobs come from
 * the inspector and are subscribed in PoolStart, or are handed over through SetupMobs.
 */
using UnityEngine;

[RequireComponent(typeof(IKillable))]
public class DisableColliderAfterMobDie : MonoBehaviour, IPoolable {
	
	public Mob[] 			mobs;
	private Collider[] 		colliders;
	private int 			mobsLeft;

	void Awake() {
		colliders = GetComponentsInChildren<Collider>();
	}

	public void PoolStart( bool firstTime ){

		foreach( Mob m in mobs ){
			m.onDie += MobDie;
		}
	}

	public void PoolAwake( bool firstTime ){
		mobsLeft = mobs.Length;

		SetColliders(true);
	}

	public void PoolOnDestroy(bool realDestroy){}

	public void SetupMobs( Mob[] mobGroup ){
		foreach( Mob m in mobGroup ){
			m.onDie += MobDie;
		}
		mobs = mobGroup;
		mobsLeft = mobs.Length;
	}

	private void MobDie( Mob mob , bool killedByDamage ){
		mobsLeft--;
		mob.onDie -= MobDie;
		// A single death is enough to switch them off. mobsLeft is counted down but does not
		// control this.
		SetColliders( false );
	}

	private void SetColliders( bool enabled )
	{
		for( int i = 0; i < colliders.Length; i++ )
		{
			colliders[i].enabled = enabled;
		}
	}
}
