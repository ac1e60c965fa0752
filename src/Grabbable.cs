/*
 * A pickup that reacts when a living avatar enters its trigger. It runs every IFinisher on the
 * object for that avatar, then either hides itself or returns to the pool. While untaken, it is
 * drawn toward the nearest avatar within magneticDistance. The pool hooks tie its lifetime
 * together: PoolStart records the resting local position, PoolAwake stamps the grab grace time and
 * subscribes to new-level cleanup, and PoolOnDestroy calls Clear and unsubscribes. Clear, also
 * called by GrabbableReset, restores the position, the magnet state and the visibility, so a
 * hidden item can be taken again.
 */
using UnityEngine;
using TaldeDex;

public class Grabbable : MonoBehaviour, IPoolable
{
    private const string TYPE_GROUP = "item_type";
    private const string ITEM_GET_SFX = "item_get";
    
    [SerializeField] GameObject feedbackObj;
    [SerializeField] Transform effAnchor;
    [SerializeField] bool anyAvatarCanTake;
    [SerializeField] bool disableOnGrab;
    [SerializeField] float dontGrabBeforeTime;
    
    [GameDesignParam("GAME", Help = "Distance when the attractor will be enabled.")]
    static float magneticDistance = 7.5f;
    [GameDesignParam("GAME", Help = "Acceleration of the attractor.")]
    static float magneticAcceleration = 60f;
    
    /// <summary>
    /// Time of the last PoolAwake, used with dontGrabBeforeTime to block grabs just after spawning.
    /// </summary>
    float awakeTime;
    
    [HideInInspector] public bool taken;
    /// <summary>
    /// Captured in PoolStart so Clear can undo any magnetic pull.
    /// </summary>
    Vector3 initialLocalPosition;
    
    Avatar magneticAvatar;
    Vector3 magneticSpeed;
    
    PoolHandler poolHandler;

    [SerializeField]
    string soundSwitchState = string.Empty;


    static bool initializedAvatarsLayer;
    static int avatarsLayer;


    static Grabbable()
    {
        RemoteGameDesign.ProcessStaticParams(typeof(Grabbable));
    }


    void Awake()
    {
        if (!initializedAvatarsLayer)
        {
            avatarsLayer = LayerMask.NameToLayer("Avatars");
        }

        if (!string.IsNullOrEmpty(soundSwitchState))
            AkSoundEngine.SetSwitch(TYPE_GROUP, soundSwitchState, gameObject);
    }

    void Start()
    {
        poolHandler = GetComponent<PoolHandler>();
    }
    
    void OnTriggerEnter (Collider collider)
    {
        // Only colliders on the Avatars layer are considered, so other triggers never reach the
        // Avatar lookup.
        if (collider.gameObject.layer != avatarsLayer)
        {
            return;
        }
        
        Avatar avatar = collider.GetComponent<Avatar>();
        
        if (avatar.isAlive)
        {
            // Any living avatar may take the item when anyAvatarCanTake is set; otherwise only the
            // player-controlled one can.
            if (anyAvatarCanTake || avatar.isPlayerControlled)
            {
                // With awakeTime 10 and dontGrabBeforeTime 0.5, grabs are accepted only once
                // Time.time exceeds 10.5.
                if (awakeTime + dontGrabBeforeTime < Time.time)
                {
                    Grab (avatar.gameObject);
                }
            }
        }
    }
    
    public void PoolStart(bool firstTime)
    {
        initialLocalPosition = transform.localPosition;
    }
    
    public void PoolAwake(bool firstTime)
    {
        EventDispatcher.onNewLevel += Erase;
        awakeTime = Time.time;
    }
    
    public void PoolOnDestroy(bool realDestroy)
    {
        Clear();
        
        EventDispatcher.onNewLevel -= Erase;
    }
    
    void Erase()
    {
        // Only unparented items are removed on a new level; items under a parent are left in
        // place.
        if(transform.parent == null)
        {
            Pool.Destroy(gameObject);
        }
    }
    
    void Grab(GameObject grabber)
    {
        // Guards against a second trigger, or a second avatar, taking the same item.
        if (taken)
        {
            return;
        }

        if (!string.IsNullOrEmpty(soundSwitchState))
            WwiseEventManager.SendSFXEvent(ITEM_GET_SFX, gameObject, true);
        
        taken = true;
        
        if (feedbackObj && effAnchor)
        {
            Pool.Instantiate (feedbackObj, effAnchor.position, effAnchor.rotation);
        }
        
        IFinisher[] finishers = GetComponents<IFinisher>();
        
        foreach (IFinisher item in finishers)
        {
            item.Finish(grabber);
        }
        
        // Hidden items stay in existence so Clear can show them again; otherwise the object goes
        // back to the pool.
        if (disableOnGrab)
        {
            foreach (Renderer item in GetComponentsInChildren<Renderer>())
            {
                item.enabled = false;
            }
            GetComponentInChildren<Collider> ().enabled = false;
        }
        else
        {
            Pool.Destroy (gameObject);
        }
        
        Singleton<GamePlayAnalytics>.GetInstance().ItemPicked(gameObject);
    }
    
    public void Clear()
    {
        transform.localPosition = initialLocalPosition;
        magneticAvatar = null;
        magneticSpeed = Vector3.zero;
        
        taken = false;
        
        if (disableOnGrab)
        {
            foreach (Renderer item in GetComponentsInChildren<Renderer>())
            {
                item.enabled = true;
            }
            GetComponentInChildren<Collider> ().enabled = true;
        }
    }
    
    void Update()
    {
        // A taken or time-stopped item neither moves nor looks for an avatar.
        if (Singleton<TimeScaleHandler>.GetInstance().IsTimeStopped() || taken)
        {
            return;
        }
        
        if (magneticAvatar)
        {
            // A dead target is dropped and the speed is zeroed, so the next frame searches again.
            if (!magneticAvatar.isAlive)
            {
                magneticAvatar = null;
                magneticSpeed = Vector3.zero;
            }
            else
            {
                Vector3 delta = magneticAvatar.transform.position - transform.position;
                
                // The pull is horizontal only, so the item keeps its height.
                delta.y = 0f;
                
                // Acceleration grows with distance and speed accumulates: 2 units away with
                // acceleration 60 adds 120 units per second of speed each second.
                magneticSpeed += delta * magneticAcceleration * Time.deltaTime;
                
                transform.position += magneticSpeed * Time.deltaTime;
            }
        }
        else
        {
            float magOptimum = float.PositiveInfinity;
            // Picks the closest avatar, player or not, within magneticDistance. Once chosen, it
            // stays the target until it dies or Clear runs.
            foreach (Avatar item in Avatar.GetAvatars())
            {
                float mag = Vector3.Distance (item.transform.position, transform.position);
                
                if ((mag <= magneticDistance) && (mag < magOptimum))
                {
                    magOptimum = mag;
                    magneticAvatar = item;
                }
            }
        }
    }
    
    public bool IsDestroyed()
    {
        // Without a PoolHandler, the item is treated as not destroyed.
        if (poolHandler == null)
        {
            return false;
        }
        else
        {
            return poolHandler.IsDestroyed();
        }
    }
}
