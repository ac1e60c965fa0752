/*
 * On leaving the pool, spawns the big ameba shot when the owner's backpack has no live BigAmeba
 * entry, otherwise the small one. It then hands that shot the backpack and parents it alongside
 * itself. Without a live backpack it spawns nothing, so SetBackpack has to run before PoolStart.
 */
using UnityEngine;

public class AmebaShotSelector : MonoBehaviour, IBackpackUser, IPoolable
{
	[SerializeField]
	private GameObject BigAmeba;
	
	[SerializeField]
	private GameObject SmallAmeba;
	
	private AvatarBackpack backpack;

	public void PoolStart(bool firstTime)
	{
		// Equals(null) also rejects a backpack whose Unity object was destroyed.
		if (backpack == null || backpack.Equals(null))
			return;
			
		GameObject shotType = backpack.GetReference<AmebaBulletGrow>(AvatarBackpack.Key.BigAmeba) == null ? BigAmeba : SmallAmeba;
		
		GameObject shot = Pool.Instantiate(shotType, transform.position, Quaternion.identity);
		
		//Pass the backpack reference
		IBackpackUser[] backpackUsers = shot.GetComponents<IBackpackUser> ();
		foreach(IBackpackUser u in backpackUsers)
			u.SetBackpack(backpack);
		
		shot.transform.SetParent(transform.parent);
	}
	
	public void PoolOnDestroy(bool realDestroy)
	{
		
	}
	
	public void PoolAwake(bool firstTime)
	{
		
	}
	
	public void SetBackpack (AvatarBackpack avatar_backpack)
	{
		backpack = avatar_backpack;
	}
}
