/*
 * On each pooled spawn, gives every FourierRandomizer under this object one shared seed, taken
 * from the Seeder for this object's name.
 */
using UnityEngine;

public class DragonBossScript : MonoBehaviour, IPoolable{
	
	public void PoolStart (bool firstTime){}
	
	public void PoolAwake (bool firstTime){
		
		int seed = Singleton<Seeder>.GetInstance().GetSeed(gameObject.name);
		
		FourierRandomizer[] randomizers = GetComponentsInChildren<FourierRandomizer>();

		foreach( FourierRandomizer randomizer in randomizers )
		{
			randomizer.SetSeed(seed);
		}
	}
	
	public void PoolOnDestroy (bool realDestroy){}
}
