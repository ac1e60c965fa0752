/*
 * Fires an Animator trigger when the player activates the area, at most once per pool lifetime if
 * onlyOnce is set; the other activation callbacks do nothing.
 */
using UnityEngine;

[RequireComponent(typeof(Animator))]
public class AnimatorActivation : MonoBehaviour, IAreaActivable, IPoolable
{
	[SerializeField]
	string trigger = null;
    [SerializeField]
    bool onlyOnce = false;

    bool activated = false;

    public void PoolStart(bool firstTime)
    {
        // Resetting on each pool start lets a reused onlyOnce object fire its trigger again.
        activated = false;
    }

    public void PoolAwake(bool firstTime)
    {
    }

    public void PoolOnDestroy(bool realDestroy)
    {
    }

    public void OnPlayerActivation(GameObject activator, bool firstTime)
    {
        if(!activated || !onlyOnce)
        {
            GetComponent<Animator>().SetTrigger(trigger);
            activated = true;    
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
