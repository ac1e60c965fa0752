/*
 * Swaps the pack's materials to match a sticker pack type by passing material names to the sibling
 * loader and reloading.
 */
using UnityEngine;

public class DummyStickerPack : MonoBehaviour {
    [SerializeField]
    private string[] highQuality;
    [SerializeField]
    private string[] lowQuality;

    public Animator animator;


    public void SetType(StickerPack.PackType type) {
        // The type's integer value indexes both arrays, so each needs one entry per pack type.
        GetComponent<LoadMaterialDinamically>().materialName = highQuality[(int)type];
        GetComponent<LoadMaterialDinamically>().materialLowName = lowQuality[(int)type];
        GetComponent<LoadMaterialDinamically>().UpdateMaterials();
    }

}
