/*
 * Plays an overlay for a newly selected floyd. Initialize takes the selection's sticker and
 * requests its HD texture for this renderer's material. It also moves the particles and glow
 * objects under the floyd art's parent, at the art's sibling slot, so they draw beside it.
 * NewFloydSplash and NewFloydOverlayReady pass on to the selector, and the second also returns
 * this object to the pool. OnDestroy unloads the loaded texture, sets the tutorial trigger, and
 * destroys the particles and glow, which were moved out from under this object.
 */
using UnityEngine;

public class NewFloydOverlay : MonoBehaviour
{
    [SerializeField]
    private Renderer sticker3DRenderer;

    [SerializeField]
    private Transform particles;

    [SerializeField]
    private Transform glow;

    [SerializeField]
    private StickerShaderShifter shaderShifter;

    private static int newFloydBubble = Animator.StringToHash("NewFloydBubble");

    private FloydSelector selector;

    private Material mat;

    private Sticker sticker;

    public void Initialize(FloydSelector selector, FloydSelection floydSelection)
    {
        this.selector = selector;
        sticker = floydSelection.GetSticker();
        // Reading .material gives this renderer its own material instance, so setting its texture
        // later leaves the shared material untouched.
        mat = sticker3DRenderer.material;
        Singleton<StickerManager>.GetInstance().GetHDTextureFromSticker(sticker, SetHdSticker);
        particles.transform.SetParent(floydSelection.GetFloydArt().transform.parent);
        particles.transform.localPosition = Vector3.zero;
        particles.transform.localScale = Vector3.one;
        particles.transform.SetSiblingIndex(floydSelection.GetFloydArt().transform.GetSiblingIndex());
        glow.transform.SetParent(floydSelection.GetFloydArt().transform.parent);
        glow.transform.SetSiblingIndex(floydSelection.GetFloydArt().transform.GetSiblingIndex());
        glow.transform.localPosition = Vector3.zero;
        shaderShifter.MaterialSet();
    }

    private void SetHdSticker(Texture2D texture)
    {
        // If the texture arrives after the material has been destroyed, Unity's overloaded
        // equality reports it as null, so no texture is assigned.
        if (mat != null && !mat.Equals(null))
        {
            mat.mainTexture = texture;
        }
    }

    public void NewFloydSplash()
    {
        selector.NewFloydSplash();
    }

    public void NewFloydOverlayReady()
    {
        selector.NewFloydOverlayReady();
        Pool.Destroy(base.gameObject);
    }

    private void OnDestroy()
    {
        selector = null;
        if (mat != null)
        {
            Resources.UnloadAsset(mat.mainTexture);
            mat.mainTexture = null;
            Resources.UnloadUnusedAssets();
        }
        mat = null;
        if (Singleton<TutorialManager>.GetInstance() != null)
        {
            Singleton<TutorialManager>.GetInstance().SetTrigger(newFloydBubble);
        }
        // These were reparented in Initialize, so destroying this object alone would leave them
        // behind.
        UnityEngine.Object.Destroy(glow.gameObject);
        UnityEngine.Object.Destroy(particles.gameObject);
    }
}
