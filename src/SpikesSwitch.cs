/*
 * Lowers every spike in a target area while a floor button is held. It raises them again on
 * release or when a replay starts. The target area is found lazily from the level's playable floor
 * at a set offset from the switch. It stays cached until pooling clears it.
 */
using UnityEngine;

/// <summary>
/// This class defines behaviour for a switch that controls world spikes
/// </summary>
public class SpikesSwitch : MonoBehaviour, IFloorButtonReceiver, IPoolable{
    #region Frame/Value definition

    private Area _targetArea;                               // Area controlled by this switch

    [SerializeField] private Vector3 targetAreaRelativePosition;    // Coordinate to find target area related to the position of the switch

    private Area targetArea {                               // Area controlled by this switch
        get {
                // The Equals check also catches a destroyed Unity object that is not a true null,
                // so a stale area is looked up again.
                if (_targetArea == null || _targetArea.Equals(null)) {
                // The lookup point is the switch position plus targetAreaRelativePosition. A
                // switch at (0,0,10) with an offset of (0,0,20) searches at (0,0,30).
                Floor floor = levelInfo.GetPlayableFloor(transform.position + targetAreaRelativePosition);
                if (floor) {
                    _targetArea = floor.GetComponentInParent<Area>();
                } else {
                    _targetArea = null;
                }
            }
                
            return _targetArea;
        }
    }
    
    private LevelInfo levelInfo;
    
    #endregion

	#region Unity events

	// Use this for initialization
	void Awake () {
        levelInfo = Singleton<LevelInfo>.GetInstance();
    }
    #endregion



    #region IPoolable implementation

    public void PoolAwake(bool firstTime) {
        EventDispatcher.onStartReplay += Replay;
    }

    public void PoolStart(bool firstTime) {
        
    }

    public void PoolOnDestroy(bool realDestroy) {
        // Clearing the cache makes the next use of targetArea look the area up again after the
        // object is reused.
        _targetArea = null;
        EventDispatcher.onStartReplay -= Replay;
    }
    #endregion

    #region Logic to handle private events

    private void OnDestroy() {
        EventDispatcher.onStartReplay -= Replay;
    }

    /// <summary>
    /// Replay raises the area's spikes, the same state OnPushUp leaves them in.
    /// </summary>
    private void Replay() {
        if (targetArea) {
            Spikes[] spikes = targetArea.GetComponentsInChildren<Spikes>();
            foreach (Spikes spike in spikes) {
                spike.ActivateSpikes();
            }
        }
    }
    #endregion

    #region Floor button methods

    public void OnPushDown(Avatar avatar) {
        if (targetArea) {
            Spikes[] spikes = targetArea.GetComponentsInChildren<Spikes>();

            foreach( Spikes spike in spikes ) {
                spike.DeactivateSpikes();
            }
        }
    }

    public void OnPushUp(Avatar avatar) {
        if (targetArea) {
            Spikes[] spikes = targetArea.GetComponentsInChildren<Spikes>();
            
            foreach( Spikes spike in spikes ) {
                spike.ActivateSpikes();
            }
        }
    }

    #endregion
}
