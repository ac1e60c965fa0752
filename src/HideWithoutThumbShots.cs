/*
 * Enables the Image once, at Start, only if thumbnails are available, Everyplay recording is
 * supported and HD quality is selected.
 */
using UnityEngine;
using UnityEngine.UI;


[RequireComponent(typeof(Image))]
public class HideWithoutThumbShots : MonoBehaviour
{
    private EveryplayThumbnailPool pool;
    private Image image;

    void Awake()
    {
        pool = FindObjectOfType<EveryplayThumbnailPool>();
        image = GetComponent<Image>();
    }

    void Start()
    {
        image.enabled = pool.availableThumbnailCount > 0 && Everyplay.IsRecordingSupported() && QualitySelector.IsHD();
    }
}
