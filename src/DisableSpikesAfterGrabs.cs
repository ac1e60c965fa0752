/*
 * Collects the Grabbable children when the area activates, then polls each frame; once every one
 * is taken, destroyed or gone, it deactivates and disables the child Spikes and stops polling.
 * When a rewind ends or the level restarts, the spikes are enabled and activated again, but
 * polling only resumes on the next activation.
 */
using TaldeDex;
using UnityEngine;

/// <summary>
/// This component deactivates all spikes when all grabbables attached have been taken.
/// </summary>
public class DisableSpikesAfterGrabs : MonoBehaviour, IAreaActivable, IPoolable {
    Spikes spikes;

    Grabbable[] grabbables;

    public void PoolAwake(bool firstTime) {
        // Cache information
        spikes = GetComponentInChildren<Spikes>();
        EventDispatcher.onEndRewind += ResetSpikes;
        EventDispatcher.onRestart += ResetSpikes;
        // Update must not run before OnActivation has filled grabbables, because it reads that
        // array.
        enabled = false;
    }

    public void PoolStart(bool firstTime) {
    }

    public void PoolOnDestroy(bool realDestroy) {
        EventDispatcher.onEndRewind -= ResetSpikes;
        EventDispatcher.onRestart -= ResetSpikes;
    }

    public void OnActivation(GameObject activator, bool firstTime) {
        // An empty array makes the next Update treat every grab as taken, so the spikes shut off
        // at once.
        grabbables = GetComponentsInChildren<Grabbable>();
        enabled = true;
    }

    public void OnDeactivation(GameObject activator, bool firstTime) {
    }

    public void OnPlayerActivation(GameObject activator, bool firstTime) {
    }

    public void OnPlayerDeactivation(GameObject activator, bool firstTime) {
    }

    private void Update() {
        bool allGrabsAreTaken = true;
        foreach (Grabbable current in grabbables) {
            // The null test uses Unity's overloaded equality, so destroyed grabbables also count
            // as taken.
            allGrabsAreTaken &= current == null || current.taken || current.IsDestroyed();
        }
        // If they all have been taken, deactivate the spikes.
        if (allGrabsAreTaken) {
            spikes.DeactivateSpikes(false);
            spikes.DisableSpikes();
            enabled = false;
        }
    }

    private void ResetSpikes() {
        spikes.EnableSpikes();
        spikes.ActivateSpikes(false);
    }
}
