/*
 * Shows a new-discovery marker for a floyd selection's sticker group while Discoveries still lists
 * that group as new, and consumes the discovery when the tag is selected while visible.
 */
using UnityEngine;

public class NewDiscoveryFloydTag : MonoBehaviour {
    private bool isNew = false;
    private string groupId = string.Empty;

    public void Init(FloydSelection floydSelection, bool startDisabled) {
        StickerGroup sg = floydSelection.sticker.group;
        if (sg == null) {
            return;
        }
        groupId = sg.GetID();
        // A null group or empty id leaves isNew false, so Select and StickedPasted do nothing.
        if (string.IsNullOrEmpty(groupId)) {
            return;
        }
        isNew = Discoveries.Instance.IsNewDiscovery(groupId);
        if (isNew) {
            gameObject.SetActive(!startDisabled);
        }
        else {
            gameObject.SetActive(false);
        }
    }

    public void Select() {
        // A hidden tag consumes nothing, even if its group is still new.
        if (gameObject.activeSelf && isNew) {
            Discoveries.Instance.ConsumeNewDiscovery(groupId);
            gameObject.SetActive(false);
            isNew = false;
        }
    }

    public void StickedPasted() {
        if (isNew) {
            gameObject.SetActive(true);
        }
    }

    public bool IsNew() {
        return isNew;
    }


}
