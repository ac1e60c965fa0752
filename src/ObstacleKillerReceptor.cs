/*
 * Passes Kill calls on to an IKillable component on the same GameObject, and does nothing if Awake
 * found none.
 */
using UnityEngine;

public class ObstacleKillerReceptor : MonoBehaviour 
{
	private IKillable killable;
	
	#region Monobehaviour

	private void Awake()
	{
		killable = GetComponent<IKillable>();
	}
	
	#endregion
	
	#region Behaviour
	
	public void Kill(bool killedByDamage)
	{
		if(killable != null)
		{
			killable.Kill(killedByDamage);
		}
	}
	
	#endregion
}
