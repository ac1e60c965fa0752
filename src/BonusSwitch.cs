using System;
using UnityEngine;

/// <summary>
/// A floor switch that starts a bonus challenge when an avatar with the bonus available steps on
/// it, and cancels it when the avatar steps off. Every switch receives every bonus exit, so only
/// the one flagged active reacts.
/// </summary>
[RequireComponent(typeof(FloorButton))]
public class BonusSwitch : MonoBehaviour, IPoolable, IFloorButtonReceiver {

    #region Exit state definition

    public enum ExitState {
        Cancelled,
        WallDestroyed,
        TargetDestroyed
    }

    #endregion



    #region Wrappers for Floor Button events

    public void OnPushDown(Avatar avatar) {
        if (avatar.GetComponent<AvatarShooter>().shooterSettings.bonusAvailable) {
            // Avatar stepped on the button
            active = true;
            // The target is spawned only after the area is cleared, so DestroyMobsOnArea never
            // kills it.
            DestroyMobsOnArea();        // Kill all mobs that are in there to clear the challenge
            DeactivateSpawnersOnArea(); // Disable all spawners located on the bonus area
            target = GetComponentInChildren<Spawner>().SpawnMob();      // Spawn from the spawner inside
            EventDispatcher.BonusEnter();                               // Notify listeners a bonus scene is set
        }
    }

    /// <summary>
    /// Stepping off always broadcasts a Cancelled exit. FinishBonus decides whether this switch
    /// acts on it.
    /// </summary>
    public void OnPushUp(Avatar avatar) {
        if (avatar.GetComponent<AvatarShooter>().shooterSettings.bonusAvailable) {
            // Avatar got off the bonus
            CancelBonus();
        }
    }

    #endregion



    #region Unity events

    private void Awake() {
        bonusUI        = FindObjectOfType<BonusUI>();
        spriteRenderer = GetComponentInChildren<SpriteRenderer>();
        localCollider  = GetComponent<Collider>();
    }

    #endregion


    #region Internal logic to handle button/switch event pass

    private void CancelBonus() {
        EventDispatcher
            .BonusExit(ExitState.Cancelled, 0);       // Bonus phase is over
    }

    #endregion



    #region Shooting surface feedback receivers
    
    private void DeactivateSpawnersOnArea() {
        Area area = GetComponentInParent<Area>();
        ISpawnerLogic[] spawners = area.GetComponentsInChildren<ISpawnerLogic>();

        foreach (ISpawnerLogic spawner in spawners) {
            spawner.DisableSpawner();
        }
    }

    private void DestroyMobsOnArea() {
        // Get the reference area
        Area area = GetComponentInParent<Area>();
        Floor floor = area.GetComponentInChildren<Floor>();
        Rect playableArea = floor.CalculatePlayableArea();

        // Get all the mobs on the floor
        Mob[] allMobs = FindObjectsOfType<Mob>();
        foreach (Mob mob in allMobs) {
            // Mobs are tested on the XZ plane against the floor rect, so their height is ignored.
            if (playableArea.Contains(new Vector2(mob.transform.position.x, mob.transform.position.z))) {
                // This mob is inside the bonus area - destroy it
                mob.Kill(true);
            }
        }
    }

    #endregion



    #region IPoolable implementation

    public void PoolStart(bool firstTime) {
        // Reset the bonus
        target = null;
        active = false;
    }

    /// <summary>
    /// Every subscription added here must be removed in PoolOnDestroy, or the handlers keep firing
    /// for a pooled or destroyed switch.
    /// </summary>
    public void PoolAwake(bool firstTime) {
        // Subscribe to events
        EventDispatcher.onBonusExit        += FinishBonus;
        EventDispatcher.onStartReplay      += Replay;
        EventDispatcher.onNewControlledAvatar += Init;
    }

    public void PoolOnDestroy(bool realDestroy) {
        // UnSubscribe from events
        EventDispatcher.onBonusExit        -= FinishBonus;
        EventDispatcher.onStartReplay      -= Replay;
        EventDispatcher.onNewControlledAvatar -= Init;
    }

    #endregion



    #region Internal logic to handle private events

    private void Replay() {
        Avatar avatar = Avatar.GetInputControlledAvatar();
        Init(avatar);
    }

    /// <summary>
    /// The switch is only visible and touchable when the controlled avatar has the bonus available.
    /// A null avatar leaves the current state unchanged.
    /// </summary>
    private void Init(Avatar avatar) {
        if (avatar != null) {
            bool available = avatar.GetComponent<AvatarShooter>().shooterSettings.bonusAvailable;
            localCollider.enabled  = available;
            spriteRenderer.enabled = available;
        }
    }

    /// <summary>
    /// Precision only matters for TargetDestroyed. The other exits pass 0.
    /// </summary>
    private void FinishBonus(ExitState state, float precision) {
        if (!active) {
            // Only process the event if THIS bonus is active
            return;
        }

        active = false;

        // Normal time is restored before any UI is shown, whatever the exit state.
        Singleton<TimeScaleHandler>.GetInstance().NormalPace();     // Back to the action!

        switch (state) {
            case ExitState.Cancelled:           // Bonus got cancelled; timeout or player stepped off button
                // The Unity bool check is also false when the target object has already been
                // destroyed.
                if (target) {
                    target.GetComponent<IKillable>().Kill(false);
                }
                ShowFailUI();
            break;

            case ExitState.TargetDestroyed:     // Bonus is completed!  Give the reward
                ShowSuccessUI(precision);
            break;

            case ExitState.WallDestroyed:       // Wall was lost; bonus failed
                ShowFailUI();
            break;
        }

        // We can do common wrapping up tasks here
        localCollider.enabled  = false;
        spriteRenderer.enabled = false;
        GetComponent<FloorButton>().SetSprite(false);
    }

    #endregion



    #region UI methods

    private void ShowSuccessUI(float precision) {
		// Success UI
		bonusUI.SetPrecision(precision);
		bonusUI.Show(true);
	}

	private void ShowFailUI() {
		// Fail UI
		bonusUI.Show(false);
	}

	#endregion



	// Local parameters
	private SpriteRenderer spriteRenderer;
	private Collider localCollider;
	private BonusUI    bonusUI;
	private GameObject target;
	private bool       active;
}
