/*
 * Hides the object when the player starts falling and shows it again when a rewind ends or the
 * game restarts, using static EventDispatcher events.
 */
using UnityEngine;

public class HideOnRewind : MonoBehaviour, IPoolable {
    private void Awake() {
        EventDispatcher.onEndRewind += Show;
        EventDispatcher.onRestart += Show;
        EventDispatcher.onPlayerStartsFalling += Hide;
    }

    private void OnDestroy() {
        EventDispatcher.onEndRewind -= Show;
        EventDispatcher.onRestart -= Show;
        EventDispatcher.onPlayerStartsFalling -= Hide;
    }

    /// <summary>
    /// On reuse from the pool, Awake is called again to resubscribe. Leaving the pool unsubscribes.
    /// </summary>
    public void PoolAwake(bool firstTime) { if (!firstTime) Awake(); }
    public void PoolOnDestroy(bool realDestroy) { OnDestroy(); }
    public void PoolStart(bool firstTime) { }

    private void Show() => gameObject.SetActive(true);
    private void Hide() => gameObject.SetActive(false);
}
