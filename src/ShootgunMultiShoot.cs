/*
 * On leaving the pool, fires numberOfPellets pooled pellets as siblings and passes its backpack to
 * every IBackpackUser on them. If EndBallSwitch.Pressed is set and the floor under the backpack,
 * or under this object, belongs to an Area holding an EndBallSwitch, each pellet also gets an
 * end-ball pellet one frame later. SetBackpack must run before PoolStart, because backpack.avatar
 * is read without a check.
 */
using System.Collections;
using UnityEngine;

public class ShootgunMultiShoot : MonoBehaviour, IBackpackUser, IPoolable
{
	[SerializeField] int numberOfPellets;
	[SerializeField] GameObject pellet, endBallPellet;

	LevelInfo levelInfo;
	AvatarBackpack backpack;

	void Awake()
	{
		levelInfo = Singleton<LevelInfo>.GetInstance();
	}

	#region IPoolable
	public void PoolStart( bool firstTime )
	{
		var inEndArea = EndBallSwitch.Pressed && InEndballArea();
        // Shakes the camera only for player-controlled avatars.
        if(backpack.avatar != null && backpack.avatar.isPlayerControlled) Singleton<CameraManager>.GetInstance().LightShake(false);
		for( int i = 0; i < numberOfPellets; i++ )
		{
			var newpellet = Pool.Instantiate( pellet, transform.position, Quaternion.identity );
			newpellet.transform.SetParent( transform.parent );
			if(inEndArea) StartCoroutine( SpawnEndBallPellet( newpellet ) );
			foreach( var backpackUser in newpellet.GetComponents<IBackpackUser>() )
			{
				backpackUser.SetBackpack( backpack );
			}
		}
	}

	IEnumerator SpawnEndBallPellet( GameObject newpellet )
	{
		// Waits one frame before spawning the end-ball pellet and copying the pellet's direction
		// and speed.
		yield return null;
		
		var ballPellet = Pool.Instantiate( endBallPellet, newpellet.transform.position, newpellet.transform.rotation );
		ballPellet.transform.SetParent( transform.parent );
		foreach( var backpackUser in ballPellet.GetComponents<IBackpackUser>() )
		{
			backpackUser.SetBackpack( backpack );
		}

		var from = newpellet.GetComponent<LinealBullet>();
		var to = ballPellet.GetComponent<LinealBullet>();

		to.direction = from.direction;
		// The end-ball pellet is 1.5 times faster, so a pellet at speed 8 gives 12; both prefabs
		// need a LinealBullet.
		to.speed = from.speed + from.speed * .5f;
	}

	private bool InEndballArea() {
		// Falls back to this object's position when no backpack is set.
		Floor floor = levelInfo.GetPlayableFloor(backpack!=null?backpack.transform.position:this.transform.position);
		if(floor!=null)
		{
			Area area = floor.GetComponentInParent<Area>();
			if(area!=null)
			{
				EndBallSwitch endBallSwitch = area.GetComponentInChildren<EndBallSwitch>();
				return endBallSwitch != null;
			}
		}
		return false;
	}

	public void PoolAwake( bool firstTime )
	{

	}
	public void PoolOnDestroy( bool realDestroy )
	{

	}
	#endregion
	#region BackpackUser
	public void SetBackpack(AvatarBackpack avatar_backpack)
	{
		backpack = avatar_backpack;
	}
	#endregion
}
