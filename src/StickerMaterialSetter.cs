/*
 * On start, gives each image's StickerMaterialManager the material at the index of the matching
 * sticker's type. Stickers and images are paired by index, and images without a manager are
 * skipped.
 */
using UnityEngine;
using UnityEngine.UI;

public class StickerMaterialSetter : MonoBehaviour {
    
    [SerializeField] private Sticker[] stickers;
    [SerializeField] private Image[] images;
    [SerializeField] private Material[] materials;

    private StickerMaterialManager matManager;

    private void Start () {
        for ( int i = 0; i < stickers.Length; i++) {
            matManager = images[i].GetComponent<StickerMaterialManager>();
            if ( matManager != null )
                matManager.SetMaterial( materials[(int)stickers[i].GetStickerType()] );
            matManager = null;
        }
    }
}
