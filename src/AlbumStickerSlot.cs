using UnityEngine;
using System.Collections;

/// <summary>
/// Marks a slot that might contain a sticker.
/// </summary>
public class AlbumStickerSlot : MonoBehaviour
{
    private const string REPEATED_STICKERS_FORMAT = "REPEATED_STICKERS_FORMAT";

    // Current Sticker.
    [SerializeField]
    private Sticker sticker;

    // Renderer for silhouettes.
    [Space]
    [SerializeField]
    private SpriteRenderer silhouettesRenderer;

    // Renderer for stickers.
    [SerializeField]
    private SpriteRenderer stickerRenderer;

    // Renderer for stickers repeateds icons.
    private SpriteRenderer stickerRendererRepeated;
    /// <summary>
    /// The duplicate copy is rotated 11 degrees around z. Its tint is gray (0.5) times 1.8, giving
    /// 0.9 per colour channel.
    /// </summary>
    private static float repeatedStickerRotatedAngle = 11f;
    private static float greyIncrementInRepeatedSticker = 1.8f;

    // Number to be presented.
    [SerializeField]
    private GameObject number;
    [SerializeField]
    private TextMesh repeatedCount;

    // Paste effects game objects.
    [Space]
    [SerializeField]
    private GameObject[] paseEffects;

    // Duration of the pase animation.
    [SerializeField]
    private float animDuration = 1;

    // This transformation indicates where to place the camera when it zooms.
    [Space]
    [SerializeField]
    private Transform cameraCenterView;
    
    // Manages the material of the sticker.
    private StickerMaterialManager materialManager;
    
    // Repeated string format cache.
    private static string repeatedStickersFormat = string.Empty;

    /// <summary>
    /// The format is cached in a static field once and shared by all slots. An empty result is
    /// fetched again by the next slot that starts.
    /// </summary>
    void Start()
    {
        if (string.IsNullOrEmpty(repeatedStickersFormat))
        {
            repeatedStickersFormat = TaldeDex.Services.
                GetInstance().GetI18NSupport().
                LocalizeString(REPEATED_STICKERS_FORMAT);
        }

        // Start runs after Awake, so the duplicate renderer already exists when UpdateRepeated
        // uses it.
        ShowSticker(Singleton<StickerManager>.GetInstance().IsPasted(sticker));

        // Every pasting effect starts hidden. Null entries are allowed and skipped.
        for (var index = 0; index < paseEffects.Length; index++)
        {
            if (paseEffects[index] != null)
            {
                paseEffects[index].SetActive(false);
            }
        }
    }

    /// <summary>
    /// Builds a copy of the sticker renderer as a child of the original, at local offset (-1, 0,
    /// 0.5), hidden until a duplicate count applies.
    /// </summary>
    void Awake()
    {
        stickerRendererRepeated = Instantiate(stickerRenderer);
        stickerRendererRepeated.transform.SetParent(stickerRenderer.transform);
        stickerRendererRepeated.transform.localPosition = Vector3.forward / 2 + Vector3.left;
        stickerRendererRepeated.transform.Rotate(new Vector3(0, 0, repeatedStickerRotatedAngle));
        stickerRendererRepeated.color = Color.gray * greyIncrementInRepeatedSticker;
        stickerRendererRepeated.enabled = false;

        // The description handlers and the collider are removed from the copy so that taps only
        // reach the original sticker.
        if (stickerRendererRepeated.GetComponent<DisplayStickerDescBubble>() != null)
        {
            Destroy(stickerRendererRepeated.GetComponent<DisplayStickerDescBubble>());
        }

        if (stickerRendererRepeated.GetComponent<ClickableForDescription>() != null)
        {
            Destroy(stickerRendererRepeated.GetComponent<ClickableForDescription>());
        }

        if (stickerRendererRepeated.GetComponent<BoxCollider>() != null)
        {
            Destroy(stickerRendererRepeated.GetComponent<BoxCollider>());
        }

        if (stickerRendererRepeated.transform.childCount > 0)
        {
            // Destroy takes effect at the end of the frame, so childCount stays fixed during this
            // loop and every child is removed.
            for (var i = 0; i < stickerRendererRepeated.transform.childCount; i++)
            {
                Destroy(stickerRendererRepeated.transform.GetChild(i).gameObject);
            }
        }

        // May be found on a child. SetStickerMaterial requires one to exist.
        materialManager = GetComponentInChildren<StickerMaterialManager>();
    }
    /// <summary>
    /// Set the color for the silhouettes, it changes the same for all of them.
    /// </summary>
    /// <param name="color"></param>
    public void SetSilhouetteColor(Color color)
    {
        // this is the same color for everyone, but created in different
        // objects to be shared.
        silhouettesRenderer.color = color;
    }

    /// <summary>
    /// Returns the sticker.
    /// </summary>
    /// <returns>the current sticker in this slot.</returns>
    public Sticker GetSticker()
    {
        return sticker;
    }

    /// <summary>
    /// Sets the index in the silhouettes.
    /// </summary>
    /// <param name="index">the new index</param>
    public void SetStickerIndex(int index)
    {
        // it should have another child that contains this text.
        number.GetComponentInChildren<TextMesh>().text = index.ToString();
    }

    /// <summary>
    /// If the show is true the sticker is showed.
    /// </summary>
    public void ShowSticker(bool show, bool animated=false)
    {
        // sorting order.
        stickerRenderer.sortingOrder = 5;
        // Sorting order is raised to 5, then set back to 3 two real seconds later. Each call
        // starts its own timer.
        StartCoroutine(MoveToLayer3InSeconds(stickerRenderer, 2));
        
        // show the sticker
        stickerRenderer.enabled = show;

        // bocollider on stickers.
        if (stickerRenderer.GetComponentsInChildren<BoxCollider>() != null)
        {
            foreach (BoxCollider collider in stickerRenderer.GetComponentsInChildren<BoxCollider>())
            {
                collider.enabled = show;
            }
        }
        
        // silhouette visible by negatino
        silhouettesRenderer.enabled = !show;

        // boxcollider on silhouettes.
        if (silhouettesRenderer.GetComponentsInChildren<BoxCollider>() != null)
        {
            foreach (BoxCollider collider in silhouettesRenderer.GetComponentsInChildren<BoxCollider>())
            {
                collider.enabled = !show;
            }
        }

        // The duplicate count is refreshed on every show or hide.
        UpdateRepeated(show);

        if ( animated && sticker != null ) {
            // The sticker type, cast to int, indexes paseEffects. A missing or null entry plays
            // nothing.
            int index = (int) sticker.GetStickerType();
            StartCoroutine(PlayPaseAnimation(index))            ;
        }

        // the number off
        number.SetActive(!show);
    }

    private IEnumerator MoveToLayer3InSeconds(SpriteRenderer stickerRenderer, float seconds)
    {
        // Realtime wait, so it is not affected by timeScale.
        yield return new WaitForSecondsRealtime(seconds);

        stickerRenderer.sortingOrder = 3;
    }

    private void UpdateRepeated(bool show)
    {
        // don't present.
        if (repeatedCount != null)
        {
            // any repeated?
            int q = Singleton<StickerManager>.GetInstance().GetQuantity(sticker, true);
            if (show && q > 1)
            {
                repeatedCount.text = string.Format(repeatedStickersFormat, q);
                repeatedCount.gameObject.SetActive(true);
                stickerRendererRepeated.enabled = true;
            }
            else
            {
                repeatedCount.gameObject.SetActive(false);
                stickerRendererRepeated.enabled = false;
            }
        }
    }

    /// <summary>
    /// Position of the Slot/Sticker.
    /// </summary>
    /// <returns>the position in world space</returns>
    public Vector3 GetCenterView()
    {
        // The camera target falls back to the slot's own position.
        if (cameraCenterView != null)
        {
            return cameraCenterView.transform.position;
        }
        return transform.position;
    }

    /// <summary>
    /// Returns the sticker renderer.
    /// </summary>
    public SpriteRenderer GetStickerRenderer()
    {
        return stickerRenderer;
    }

    private IEnumerator PlayPaseAnimation(int index)
    {
        if (paseEffects.Length <= index || paseEffects[index] == null)
        {
            yield break;
        }

        paseEffects[index].SetActive(true);

        yield return new WaitForSecondsRealtime(animDuration);

        paseEffects[index].SetActive(false);
    }

    public void SetStickerMaterial(Material mat)
    {
        materialManager.SetMaterial(mat);
    }
}
