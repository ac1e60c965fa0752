/*
 * Shortens the DeathTimer by timeReduction each time it is taken from the pool, if the last
 * backpack set allowed it.
 */
using UnityEngine;

public class TimeReductionBullet : MonoBehaviour, IPoolable, IBackpackUser {
	[SerializeField]
	private float timeReduction;
	[SerializeField]
	private bool onlyWhenPlayerControlled;
	private bool haveToReduceTime;
	
	public void PoolAwake (bool firstTime) {
	}
	
	public void PoolStart(bool firstTime) {
		if (haveToReduceTime) {
			Singleton<DeathTimer>.GetInstance().AddTime(-timeReduction);
		}
	}
	
	public void PoolOnDestroy(bool realDestroy) {
	}
	
	public void SetBackpack(AvatarBackpack backpack) {
		if (backpack != null && !backpack.Equals(null)) {
			// Allowed when the owning Avatar is player controlled, or for any owner when the flag
			// is off.
			haveToReduceTime = backpack.GetComponent<Avatar>().isPlayerControlled || !onlyWhenPlayerControlled;
		}
	}
}
