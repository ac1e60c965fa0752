/*
 * One run indicator made of an empty image, a fill image and a splash effect; available follows
 * the last requested fill or enable state, and the three state methods skip images left
 * unassigned.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class Run : MonoBehaviour
{
    public bool available;

    [SerializeField]
    Image empty;
    [SerializeField]
    Image fill;
    [SerializeField]
    GameObject splash;

    public void SetFill(bool state, bool withEffect = false)
    {
        if (empty)
        {
            empty.enabled = true;
        }

        if (fill)
        {
            fill.enabled = state;
        }

        available = state;

        if (state && withEffect)
        {
            FillWithEffect();
        }
    }

    public void FillWithEffect()
    {
        // The splash is parented to this run at unit scale, with a random z rotation from 0 to 358
        // degrees, since integer Random.Range excludes its upper bound.
        var obj = Pool.Instantiate(splash, fill.transform.position, Quaternion.Euler(new Vector3(0, 0, Random.Range(0, 359))));
        obj.transform.SetParent(transform);
        obj.transform.localScale = Vector3.one;
    }

    public void Disable()
    {
        if (empty)
        {
            empty.enabled = false;
        }

        if (fill)
        {
            fill.enabled = false;
        }

        available = false;
    }

    public void Enable()
    {
        if (empty)
        {
            empty.enabled = true;
        }

        if (fill)
        {
            fill.enabled = true;
        }

        available = true;
    }
}
