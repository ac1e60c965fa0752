/*
 * On any damage, kills the object outright if it has an IKillable, marking the kill as by damage.
 */
using UnityEngine;

public class OneShoot : MonoBehaviour, IDamageReceptor
{
    public void OnDamage(float damage, GameObject dealer)
    {
        IKillable killable = GetComponent<IKillable>();
        if (killable != null)
        {
            killable.Kill(true);
        }
    }
}
