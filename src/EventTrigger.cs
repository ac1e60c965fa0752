/*
 * Sends an analytics event with the configured category, action, label and value when a collider
 * enters this object's trigger.
 */
using UnityEngine;

public class EventTrigger : MonoBehaviour
{
    [SerializeField]
    string category;
    [SerializeField]
    string action;
    [SerializeField]
    string label;
    [SerializeField]
    long value;
   

    bool triggered = false;
    [SerializeField]
    bool triggerOnce = true;
    




    void OnTriggerEnter(Collider col)
    {
        // This reduces to sending when triggerOnce is off or when nothing has entered yet.
        if (!triggerOnce || (triggerOnce && !triggered))
        {
            TaldeDex.Services.GetInstance().GetAnalytics().SendEvent(category, action, label, value);
        }
        triggered = true;
    }
}
