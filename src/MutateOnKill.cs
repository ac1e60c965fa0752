/*
 * On any damage, whatever the amount, replaces this object with a pooled mutateTo instance at the
 * same pose under the same parent.
 */
using UnityEngine;

public class MutateOnKill : MonoBehaviour, IDamageReceptor
{
    [SerializeField] GameObject mutateTo;

    public void OnDamage(float damage, GameObject dealer)
    {
        GameObject mutant = Pool.Instantiate(mutateTo, transform.position, transform.rotation);
        mutant.transform.SetParent(transform.parent, true);
        Pool.Destroy(gameObject);
    }
}
