using UnityEngine;

/// <summary>
/// This class defines the behaviour of the wall you need to destroy to use the switch and go on
/// with the bonus challenge
/// </summary>
public class ShootingWall : MonoBehaviour, IKillable {
    #region Variables

    [SerializeField] private GameObject    killable;
	#endregion



    #region IKillable implementation

    public void Kill(bool killedByDamage) {
        // Call the killable's own kill process
        killable.GetComponent<IKillable>().Kill(killedByDamage);

        // Only a damage kill fails the bonus. Other kills still run the killable's own kill but
        // send no exit.
        if (killedByDamage) {
            EventDispatcher.BonusExit(BonusSwitch.ExitState.WallDestroyed, 0);        // Wall destroyed - Bonus fails
        }
    }
    #endregion
}
