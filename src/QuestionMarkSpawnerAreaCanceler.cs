/*
 * Forwards player area activation to the first QuestionMarkSpawner found: entering the area stops
 * its spawning and leaving restarts it, while non-player activations do nothing.
 */
using UnityEngine;

public class QuestionMarkSpawnerAreaCanceler : MonoBehaviour, IAreaActivable
{
    public void OnActivation(GameObject activator, bool firstTime)
    {
    }

    public void OnDeactivation(GameObject activator, bool firstTime)
    {
    }

    public void OnPlayerActivation(GameObject activator, bool firstTime)
    {
        QuestionMarkSpawner qm = FindObjectOfType<QuestionMarkSpawner>();
        if (qm)
        {
            qm.EnterFinalArea();
        }
    }

    public void OnPlayerDeactivation(GameObject activator, bool firstTime)
    {
        QuestionMarkSpawner qm = FindObjectOfType<QuestionMarkSpawner>();
        if (qm)
        {
            qm.ExitFinalArea();
        }
    }
}
