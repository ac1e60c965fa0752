/*
 * Picks a pack's materials by its type, using the type's integer value as the index into all three
 * arrays.
 */
using UnityEngine;

public class StickerPackQualityMatSel : MonoBehaviour
{
    [SerializeField] private LoadMaterialDinamically materialsManager;
    [SerializeField] private string[] highQuality;
    [SerializeField] private string[] lowQuality;
    [SerializeField] private Material[] lowLowQuality;

    [SerializeField] private bool setFirstOnStart;

    void OnDestroy() {
        materialsManager.enabled = false;
    }

    void SetMaterialNames( LoadMaterialDinamically mat, string name, string lowName ) {
        mat.materialName = name;
        mat.materialLowName = lowName;
        mat.UpdateMaterials();
    }

    public void SetMaterialOfType(StickerPack.PackType type) {
        // The lowest-quality material goes to the loader on this object. The names go to
        // materialsManager, which reloads through UpdateMaterials.
        GetComponent<LoadMaterialDinamically>().SetDefaultMaterial( lowLowQuality[ (int)type ] );
        SetMaterialNames( materialsManager, highQuality[ (int)type ],  lowQuality[ (int)type ]);
    }
}
