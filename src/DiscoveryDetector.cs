/*
 * Marks a sticker group's discovery as consumed once the player-controlled avatar comes within
 * radio units of this object. Only detectors whose group is still new take part, and they share
 * the static onReached event, so when one is reached every other live detector for the same group
 * stops checking. Consumption then waits for player death, end-ball kill, restart, scene change or
 * this detector's destruction. Pool reuse reruns Start, and a non-final pool release runs
 * OnDestroy.
 */
using TaldeDex;
using System;
using UnityEngine;

/// <summary>
/// This script collects all the behaviour from the new discoveries in the floyd selection.
/// </summary>

public class DiscoveryDetector : MonoBehaviour, IPoolable {
    [SerializeField]
    protected StickerGroup stickerGroup;
    private bool reached = false;
    private bool isNewDiscovery = false;

    [SerializeField]
    private float radio = 16;

    /// <summary>
    /// The empty starting handler keeps the invoke below from hitting a null delegate.
    /// </summary>
    private static Action<StickerGroup> onReached = new Action<StickerGroup>((StickerGroup a) => { });

    void Start() {
        reached = false;
        isNewDiscovery = Discoveries.Instance.IsNewDiscovery(stickerGroup.GetID());
        if (!isNewDiscovery) {
            enabled = false;
            return;
        }
        onReached += OnReached;
    }

    void Update() {
        if (!reached) {
            CheckVisibility();
        }
    }

    void OnDestroy() {
        if (!isNewDiscovery) {
            return;
        }
        if (reached) {
            ConsumeNewDiscovery();
        }
        onReached -= OnReached;
    }

    /// <summary>
    /// Checks if the player controlled avatar has come within range of this detector.
    /// 
    /// </summary>
    private void CheckVisibility() {
        if (reached) {
            return;
        }
        Avatar mainAvatar = Avatar.GetInputControlledAvatar();
        if (mainAvatar == null) {
            return;
        }
        // Distances are compared squared: with radio 16 the avatar must have sqrMagnitude under
        // 256, meaning closer than 16 units.
        if ((mainAvatar.transform.position - transform.position).sqrMagnitude < radio * radio) {
            // Leaving the event first keeps the broadcast from reaching this detector; the others
            // of the same group only set reached, and only this one waits on the game events.
            onReached -= OnReached;
            this.reached = true;
            onReached(this.stickerGroup);
            EventDispatcher.onPlayerDie += ConsumeNewDiscovery;
            EventDispatcher.onEndBallKilled += ConsumeNewDiscovery;
            EventDispatcher.onRestart += ConsumeNewDiscovery;
            EventDispatcher.onChangeScene += OnChangeScene;
        }
    }

    private void OnReached(StickerGroup sg) {
        if (sg == stickerGroup) {
            onReached -= OnReached;
            this.reached = true;
        }
    }

    /// <summary>
    /// Every handler is removed, so one reach consumes at most once; a repeat call just gets false
    /// back from Discoveries.
    /// </summary>
    private void ConsumeNewDiscovery() {
        Discoveries.Instance.ConsumeNewDiscovery(stickerGroup.GetID());
        EventDispatcher.onPlayerDie -= ConsumeNewDiscovery;
        EventDispatcher.onEndBallKilled -= ConsumeNewDiscovery;
        EventDispatcher.onRestart -= ConsumeNewDiscovery;
        EventDispatcher.onChangeScene -= OnChangeScene;
    }

    private void OnChangeScene(string scene) {
        ConsumeNewDiscovery();
    }

    private void OnDrawGizmosSelected() {
        Gizmos.color = Color.yellow;
        Gizmos.DrawWireSphere(transform.position, radio);
    }


    void IPoolable.PoolAwake(bool firstTime) {
    }

    void IPoolable.PoolStart(bool firstTime) {
        // On the first pooled start Unity's own Start has already run, so only reuses call it by
        // hand.
        if (!firstTime) {
            this.Start();
        }
    }

    void IPoolable.PoolOnDestroy(bool realDestroy) {
        if (!realDestroy) {
            this.OnDestroy();
        }
    }
}
