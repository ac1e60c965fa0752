/*
 * Player-placed portals that link in pairs through the avatar's backpack. SetBackpack attaches a
 * new portal to the floor under it, rejects it if it is near another live portal, and pairs it
 * with the backpack's LastPortal. Touching a paired portal teleports the player-controlled avatar
 * to its partner once initTime has passed since PoolAwake. A static set tracks live portals for
 * the spacing check. lifeTime grows with time and shrinks while rewinding; reaching zero closes
 * the portal and schedules its destruction.
 */
using UnityEngine;
using System.Collections.Generic;

public class PortalWeapon : MonoBehaviour, IPoolable, IBackpackUser, IWakeable, IKillable
{
	#region Inspector

    [SerializeField] private float teleportSpeed;
    [SerializeField] private float teleportCooldown;
    [SerializeField] private float initTime;
	[SerializeField] private float destroyDelay;
    [SerializeField] private bool disposable;

	#endregion
	
	#region Attributes

    private PortalWeapon pair;
	private PortalAnimator portalAnimator;
	private AvatarBackpack backpack;
	private bool rewind;
	private bool beingDestoyed;
	private float lifeTime;
    private float awakeTime;
	private LevelInfo levelInfo;
    private static int avatarsLayer;
	private static HashSet<PortalWeapon> portalsInUse = new HashSet<PortalWeapon>();
    private static bool layerInitialized = false;
	
	#endregion
	
	#region Behaviour
	
	private void OnTriggerEnter(Collider collider)
	{
		// !pair uses Unity's object test, so a destroyed partner also counts as no pair.
		if(rewind || !pair) { return; }
		
        // Example: PoolAwake at Time.time 10.0 with initTime 0.5 lets the portal teleport only
        // after 10.5.
        if(collider.gameObject.layer == avatarsLayer && collider.GetComponent<Avatar>().isPlayerControlled && awakeTime + initTime < Time.time)
		{
			Avatar.GetInputControlledAvatar().Teleport(pair.transform.position, teleportSpeed, teleportCooldown);
		}
	}
	
	#endregion
	
	#region Initialization

	private void Awake()
	{
		levelInfo = Singleton<LevelInfo>.GetInstance();
		portalAnimator = GetComponent<PortalAnimator>();
        if(!layerInitialized) { avatarsLayer = LayerMask.NameToLayer("Avatars"); layerInitialized = true; }
		EventDispatcher.onStartRewind += Rewind;
	}
	
	private void OnDestroy()
	{
		EventDispatcher.onStartRewind -= Rewind;
	}
	
	#endregion
	
	#region Pooling
	
	public void PoolStart(bool firstTime)
	{
        portalAnimator.Clear();
		OpenPortal();

        // PoolOnDestroy and Kill remove the portal from the set again.
        if(!portalsInUse.Contains(this)) { portalsInUse.Add(this); }
	}
	
	public void PoolOnDestroy(bool realDestroy)
	{
		pair = null;
		rewind = false;
		beingDestoyed = false;
		lifeTime = 0.0f;
		awakeTime = 0.0f;
		
		// LifeTime and KillAfterTime are added at runtime, so they are removed here to stop a
		// reused instance from inheriting a pending destruction.
		LifeTime l = GetComponent<LifeTime>();
		if(l) { Destroy(l); }
		
		KillAfterTime k = GetComponent<KillAfterTime>();
		if(k) { Destroy(k); }
		
        // Clears LastPortal when it points here, so the next portal won't pair with a pooled
        // instance.
        if(backpack && backpack.GetReference<PortalWeapon>(AvatarBackpack.Key.LastPortal) == this)
		{
			backpack.Set(AvatarBackpack.Key.LastPortal, null);
		}
		backpack = null;

        DetachFloor();

        if(portalsInUse.Contains(this)) { portalsInUse.Remove(this); }
	}

    public void PoolAwake(bool firstTime)
    {
        awakeTime = Time.time;
    }
	
	#endregion
	
	#region Activable
	
	private void Update()
	{
		// During rewind lifeTime counts back down; a portal that lived 3 s reaches 0 after 3 s of
		// rewind and is closed.
		lifeTime += Time.deltaTime * (rewind ? -1.0f : 1.0f);
		if(lifeTime <= 0 && !beingDestoyed)
		{
			ClosePortal();
			gameObject.AddComponent<LifeTime>().seconds = destroyDelay; 
			beingDestoyed = true;
		}
	}
	
	private void OpenPortal()
	{
		portalAnimator.Activate();
	}
	
	private void ClosePortal()
	{
		// Clearing pair also stops OnTriggerEnter from teleporting through a closed portal.
		pair = null;
		portalAnimator.Deactivate();
	}
	
	#endregion

    #region Floor

    private bool AttachToFloor(out Floor floor)
    {
        floor = levelInfo.GetPlayableFloor(transform.position);
        if(floor == null)
        {
            // With no playable floor under it, the portal sends itself back to the pool.
            Pool.Destroy(gameObject);
            return false;
        }
        transform.SetParent(floor.transform);
        return true;
    }

    private void DetachFloor()
    {
        transform.SetParent(null);
    }

    private bool CheckNearPortals(Floor floor)
    {
        if(floor == null) { return false; }

        // Portals closer than half a tile width collide; e.g. tileSize.x = 2 gives radius 1, and
        // the test is squared distance < 1.
        float collisionRadius = floor.tileSize.x * 0.5f;
		
		print("portalsInUse.Count:" + portalsInUse.Count);
        foreach(PortalWeapon p in portalsInUse)
        {
            // The set already contains this portal (added in PoolStart), hence the p != this skip.
            if(p != this && Vector3.SqrMagnitude(transform.position - p.transform.position) < collisionRadius * collisionRadius)
            {
                Pool.Destroy(gameObject);
                return false;
            }
        }

        return true;
    }

    #endregion

    #region Backpack
    
	public void SetBackpack(AvatarBackpack backpack)
	{
        //Check we are on a platform and not too close to another portal
        Floor floor = null;
        // Both checks can send this portal to Pool.Destroy, and then the backpack is left
        // untouched.
        if(!AttachToFloor(out floor)) { return; }
        if(!CheckNearPortals(floor)) { return; }

		this.backpack = backpack;
		
		if(backpack != null && !backpack.Equals(null))
		{
            // Hacer pasar al último portal a modo durmiente
            PortalWeapon lastPortal = backpack.GetReference<PortalWeapon>(AvatarBackpack.Key.LastPortal);
            if(lastPortal)
            {
                // Example: A and B are paired and C is placed. LastPortal is B, so A is closed and
                // given KillAfterTime, then B and C point to each other, and C becomes LastPortal.
                if(lastPortal.pair)
                {
                    lastPortal.pair.ClosePortal();
                    lastPortal.pair.gameObject.AddComponent<KillAfterTime>().seconds = destroyDelay;
                }

                //Pariar los últimos portales
                lastPortal.pair = this;
                pair = lastPortal;
            }

            //Registrar el último portal
            backpack.Set(AvatarBackpack.Key.LastPortal, this);
		}
	}
	
	#endregion
	
	#region Rewind
     
	private void Rewind()
	{
		rewind = true;
	}
	
	#endregion

    #region IBackpackUser

    public bool IsDisposable()
    {
        return disposable;
    }

    #endregion

    #region IWakeable

    public void WakeUp()
    {
        gameObject.SetActive(true);
        OpenPortal();
    }

    #endregion

    #region IKillable

    /// <summary>
    /// Cancels any pending KillAfterTime and hides the portal; WakeUp reactivates it and reopens
    /// it.
    /// </summary>
    public void Kill(bool killedByDamage)
    {
        KillAfterTime k = GetComponent<KillAfterTime>();
        if(k) { Destroy(k); }
		EventDispatcher.WakeableSleeps(this);
        gameObject.SetActive(false);
        if(portalsInUse.Contains(this)) { portalsInUse.Remove(this); }
    }

    #endregion
}
