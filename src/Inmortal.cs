/*
 * Receives damage without any lasting effect. When fx is set, each hit spawns that effect at the
 * dealer's position and plays the barrier-hit sound on the dealer; otherwise nothing happens.
 */
using UnityEngine;

public class Inmortal : MonoBehaviour, IDamageReceptor
{
    [SerializeField]
    private GameObject fx;

    const string BARRIER_HIT_SFX = "env_barrier_hit";

    public void OnDamage(float damage, GameObject dealer)
    {
        if (fx)
        {
            GameObject resFX = Pool.Instantiate(fx);
            resFX.transform.position = dealer.transform.position;
            WwiseEventManager.SendSFXEvent(BARRIER_HIT_SFX, dealer, true);
        }
    }
}
