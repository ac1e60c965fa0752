using UnityEngine;

/// <summary>
/// This class defines behaviour for a shooting target inside bonus areas. Once destroyed, the bonus
/// is over!
/// </summary>
public class ShootingTarget : MonoBehaviour, IKillable {
    #region Variables

    [SerializeField] private GameObject    killable;
    #endregion

    #region IKillable implementation

    public void Kill(bool killedByDamage) {
        // Call the killable's own kill process
        killable.GetComponent<IKillable>().Kill(killedByDamage);

        // Calculate precision of the shot (1 means a direct one, lower values tell a less precision shot)
        float precision = Mathf.Clamp(1 - Mathf.Abs(GetComponent<Alive>().lastDealer.transform.position.x - transform.position.x)/(GetComponent<BoxCollider>().size.x/2f),0.05f,1);

        if (killedByDamage) {
            EventDispatcher.BonusExit(BonusSwitch.ExitState.TargetDestroyed, precision);           // Bonus is over!
        }
    }
    #endregion
}
