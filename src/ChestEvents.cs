using UnityEngine;

/// <summary>
/// This script is used as a client to the chest in timeline so that different
/// animation events are reflected on this timeline.
/// 
/// </summary>
public class ChestEvents : MonoBehaviour {
    /// <summary>
    /// The chest whose animation raises these events. Every method below forwards straight to it.
    /// </summary>
    [SerializeField]
    private Chest chest;

    /// <summary>
    /// Called when the screen resize must start
    /// </summary>
    public void DeactivateWidescreen() {
        chest.DeactivateWidescreen();
    }

    /// <summary>
    /// Called when we must gift coins
    /// </summary>
    public void GiftCoins() {
        chest.GiftCoins();
    }

    /// <summary>
    /// Called hen we must drop coins.
    /// </summary>
    public void DropCoins() {
        chest.DropCoins();
    }

    /// <summary>
    /// Called hen we must drop gems.
    /// </summary>
    public void DropPlutonium() {
        chest.DropPlutonium();
    }

    /// <summary>
    /// Calls the chest to drop the sticker pack.
    /// </summary>
    public void DropStickerPack() {
        chest.DropStickerPack();
    }
}
