/*
 * Kills its own object once every mob in mobs has died. It waits delay seconds first, in game time
 * or, with realtime, in real time unaffected by timeScale. Deaths are counted through each mob's
 * onDie event, and mobs that are already dead when it subscribes count at once. After the delay it
 * plays an optional sound, calls Kill and runs all finishers.
 */
using UnityEngine;
using System.Collections;

[RequireComponent(typeof(IKillable))]
public class DieAfterMobs : MonoBehaviour, IPoolable {
	public Mob[] 	mobs;
	[SerializeField]
	private bool 	realtime;
	[SerializeField]
	private string	dieAfterMobEventSfx;
	public float	delay;
	[SerializeField]
	bool killByDamage = true;
	private int 	mobsLeft;

	public void PoolStart (bool firstTime){

		foreach( Mob m in mobs ){
			m.onDie += MobDie;
			if( m.IsDead() ){
				MobDie( m , true );
			}
		}
	}

	public void PoolAwake (bool firstTime){
		// The count is set here and counted down by the subscriptions made in PoolStart or
		// SetupMobs.
		mobsLeft = mobs.Length;
	}

	public void PoolOnDestroy (bool realDestroy){}

	public void SetupMobs( Mob[] mobGroup ){
		mobs = mobGroup;
		mobsLeft = mobs.Length;
		foreach( Mob m in mobGroup ){
			m.onDie += MobDie;
			if( m.IsDead() ){
				MobDie( m , true );
			}
		}
	}

	private void MobDie( Mob mob , bool killedByDamage ){
		mobsLeft--;
		mob.onDie -= MobDie;
		// A coroutine can't start on an inactive object, so in that case the branch below kills at
		// once, with no delay, sound or finishers.
		if( mobsLeft <= 0 && gameObject.activeInHierarchy ){
			StartCoroutine( Kill( delay, killedByDamage ) );
		}

		if( mobsLeft <= 0 && ! gameObject.activeInHierarchy ){
			// With killByDamage off, Kill always gets false. Otherwise it gets the dying mob's
			// flag.
			GetComponent<IKillable>().Kill( killByDamage ? killedByDamage : killByDamage );
		}
	}

	private IEnumerator Kill( float delay, bool killedByDamage ){
		if( realtime ) {
			float startTime = Time.realtimeSinceStartup;
			// WaitForSeconds scales with Time.timeScale, so this loop polls real time each frame
			// instead.
			while( startTime + delay > Time.realtimeSinceStartup ){
				yield return null;
			}
		}
		else 
		{
			yield return new WaitForSeconds( delay );
		}
		
		if( !string.IsNullOrEmpty( dieAfterMobEventSfx ) ){
			WwiseEventManager.SendSFXEvent( dieAfterMobEventSfx, gameObject, true );
		}

		GetComponent<IKillable>().Kill( killByDamage ? killedByDamage : killByDamage );

		// Calls a finisher
		foreach( IFinisher finisher in GetComponents<IFinisher>() ){
			finisher.Finish(null);
		}
	}
}
