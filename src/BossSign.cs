/*
 * On the player's first entry into its area, plays the scene's boss sign animation, but only when
 * the HD quality setting is active; all other callbacks are empty.
 */
using UnityEngine;

public class BossSign : MonoBehaviour, IAreaActivable
{

    private BossSignUI sign;


    private void Start()
    {
        sign = FindObjectOfType<BossSignUI>();
    }

    public void OnPlayerActivation(GameObject activator, bool firstTime)
    {
        if (!firstTime)
        {
            return;
        }

        if (QualitySelector.IsHD())
        {
            sign.PlaySign();
        }
    }

    public void OnActivation(GameObject activator, bool firstTime)
    {
    }

    public void OnDeactivation(GameObject activator, bool firstTime)
    {
    }

    public void OnPlayerDeactivation(GameObject activator, bool firstTime)
    {
    }
}
