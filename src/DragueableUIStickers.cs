/*
 * Drives pooled sticker cards on a UI canvas. Initialize loads each sticker's HD sprite and its
 * rarity effects. AppearAnimation tweens the sticker to a random spot, where it can be dragged,
 * flicked into a decaying drift and enlarged by a long press. SaveToAlbumAnimation then tweens it
 * into the album. A static registry collects each sticker as it leaves the pool, so the static
 * helpers can save them all, check that all have finished and destroy them one by one.
 * PoolOnDestroy undoes the per-sticker changes so a reused sticker starts from defaults.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using System.Collections.Generic;

public class DragueableUIStickers : MonoBehaviour, IPoolable, IDragHandler, IEndDragHandler, IBeginDragHandler, IPointerDownHandler, IPointerUpHandler
{
    [SerializeField] private float stickerSize = 800f;
    [SerializeField] private Vector2 minMaxXPos = new Vector2(-500, 500);
    [SerializeField] private Vector2 minMaxYPos = new Vector2(-700, 700);
    [SerializeField] private float zDistance = 400f;
    [SerializeField] private float floydStickerZDistance = 300f;
    [SerializeField] private Vector2 minMaxDuration = new Vector2(0.3f, 0.5f);
    [SerializeField] private float maxRot = 55f;
    [SerializeField] private TweenUIPosition tweenPos;
    [SerializeField] private TweenRot tweenRot;
    [SerializeField] private TweenScale tweenScale;
    [SerializeField] private Vector3 endScale = new Vector3(0.2f, 0.2f, 0.2f);
    [SerializeField] private Rect movementCap;
    [SerializeField] private float desacelerationWallMult = 2f;
    [Space]
    [SerializeField] private float pressedScale = 4f;
    [SerializeField] private float pressTimeToScale = 0.2f;
    [SerializeField] private float scaleDuration = 0.3f;

    [SerializeField] private Material[] stickerMaterials;
    [SerializeField] private StickerMaterialManager materialManager;
    [SerializeField] private Image image;

    [SerializeField] private Animator stickerAnimator;

    [SerializeField] private ParticleSystem epicParticles;
    [SerializeField] private Image radialFX;
    [SerializeField] private ParticleSystem legendaryParticles;

    [SerializeField] private Image glowFX;

    [SerializeField] private Color epicColor;
    [SerializeField] private Color legendaryColor;
    [SerializeField] private Color radialEpicColor;
    [SerializeField] private Color radialLegendaryColor;

    const string UI_STICKER_SUM = "ui_sticker_sum";
    const string UI_STICKER_MOVE = "ui_stickers_move";

    public AnimationCurve floydAppearCurve = new AnimationCurve(new Keyframe(0, 0, 1, 1), new Keyframe(1, 1, 1, 1));
    public AnimationCurve appearCurve = new AnimationCurve(new Keyframe(0, 0, 1, 1), new Keyframe(1, 1, 1, 1));
    public AnimationCurve saveCurve = new AnimationCurve(new Keyframe(0, 0, 1, 1), new Keyframe(1, 1, 1, 1));

    const string ALBUM_OPEN = "AlbumOpen";
    const string ALBUMFLASH_TRIGGER = "flash";
    Animator albumAnimator;

    RectTransform albumPos;
    RectTransform transformUI;

    /// <summary>
    /// Ring buffer of the last DRAG_SPEEDS_SIZE per-frame velocities, in canvas units per second.
    /// It is filled while dragging and averaged into driftSpeed on release.
    /// </summary>
    Vector2[] dragSpeeds;
    Vector2 lastPosition;
    Vector2 driftSpeed;

    /// <summary>
    /// Drift loses this many canvas units per second, each second, multiplied by
    /// desacelerationWallMult after touching a cap edge. For example, a 4000 units/s flick away
    /// from walls stops in 0.5 s.
    /// </summary>
    const float DRIFT_SPEED_DEASCELERATION = 8000;
    const int DRAG_SPEEDS_SIZE = 4;
    float screenToCanvasRatio;
    float originalTweenPosDuration;
    Rect originalMovementCap;

    int lastSpeedIndex;

    /// <summary>
    /// -1 means no pointer is held. Otherwise it holds the unscaled time the press began.
    /// </summary>
    float pressTime = -1;

    bool saved = false;
    bool draging = false;

    private bool isFloydSticker;

    private Sticker.Type stickerType;

    private bool _scaling = false;

    /// <summary>
    /// True once the pointer has been held longer than pressTimeToScale; the getter also caches the
    /// result in _scaling. With the default 0.2 s, a press at t=10 reads true from just after
    /// t=10.2 until OnPointerUp.
    /// </summary>
    private bool scaling
    {
        get
        {
            _scaling = pressTime != -1 && Time.unscaledTime - pressTime > pressTimeToScale;
            return _scaling;
        }
    }

    const float CANVAS_HEIGHT_RESOLUTION = 2731;
    /// <summary>
    /// Static, and looked up by the first sticker whose Start finds them unset, so every sticker
    /// shares one canvas and scaler.
    /// </summary>
    static Canvas canvas;
    static CanvasScaler canvasScaler;

    /// <summary>
    /// Stickers currently taken from the pool. Entries are added in PoolAwake and removed only when
    /// DestroyAllStickers clears the whole list.
    /// </summary>
    static List<DragueableUIStickers> allStickers = new List<DragueableUIStickers>();

    private void Awake()
    {
        transformUI = GetComponent<RectTransform>();
        dragSpeeds = new Vector2[DRAG_SPEEDS_SIZE];

        // Awake keeps the inspector values so they can be restored later. PoolAwake restores the
        // tween duration that SaveToAlbumAnimation changes, and PoolOnDestroy restores the cap
        // that Initialize shrinks.
        originalTweenPosDuration = tweenPos.duration;
        originalMovementCap = movementCap;
    }

    void Start()
    {
        if (canvasScaler == null)
        {
            canvasScaler = GetComponentInParent<CanvasScaler>();
        }

        if (canvas == null)
        {
            canvas = GetComponentInParent<Canvas>();
        }

        // Converts pointer deltas from screen pixels to canvas units. For example, a reference
        // height of 2048 on a 1024-pixel-high screen gives 2, so a 10-pixel drag moves the sticker
        // 20 units.
        screenToCanvasRatio = canvasScaler.referenceResolution.y / Screen.height;
    }

    /// <summary>
    /// Runs each time the sticker is taken from the pool. It clears drag, drift and save state,
    /// starts the sticker at zero scale and registers it in allStickers.
    /// </summary>
    public void PoolAwake(bool firstTime)
    {
        draging = false;
        _scaling = false;
        image.enabled = true;
        saved = false;
        lastSpeedIndex = 0;
        tweenPos.duration = originalTweenPosDuration;
        transform.localScale = Vector3.zero;
        driftSpeed = Vector2.zero;

        allStickers.Add(this);
    }

    public void PoolStart(bool firstTime) { }

    public void PoolOnDestroy(bool realDestroy)
    {
        if (image.sprite != null)
        {
            // Unloads the texture of the loaded HD sprite before the reference is dropped.
            // UnloadUnusedAssets at the end frees whatever else is no longer referenced.
            Resources.UnloadAsset(image.sprite.texture);
        }

        // Removes the OnSaved callback that SaveToAlbumAnimation attached, so the appear tween of
        // a reused sticker does not fire it.
        tweenPos.SetFinishActionFinish(null);

        // Initialize shrinks movementCap for floyd stickers.
        movementCap = originalMovementCap;

        // Restores the appear scale range, which SaveToAlbumAnimation replaced with the current
        // scale and endScale.
        tweenScale.from = Vector3.zero;
        tweenScale.to = Vector3.one;

        image.sprite = null;

        // Restoring default values to glowFX
        glowFX.sprite = null;
        // Re-enables the glow, which Initialize hides for stickers that are not epic or legendary.
        glowFX.gameObject.SetActive(true);
        glowFX.rectTransform.rotation = Quaternion.identity;

        // Deactivate epic & legendary FX
        epicParticles.gameObject.SetActive(false);
        radialFX.gameObject.SetActive(false);
        legendaryParticles.gameObject.SetActive(false);

        // Clears the random delays set by SaveToAlbumAnimation so the next appear tweens start at
        // once.
        tweenPos.delay = 0;
        tweenScale.delay = 0;
        tweenRot.delay = 0;

        Resources.UnloadUnusedAssets();
    }

    /// <summary>
    /// Requests the HD sprite through the SetHDStickerSprite callback, then chooses the appear
    /// curve and material from the sticker type. stickerMaterials is indexed by the enum's integer
    /// value, so its order must follow Sticker.Type. A null sticker only sets preserveAspect.
    /// </summary>
    public void Initialize(Sticker sticker)
    {
        if (sticker != null)
        {
            StickerManager.GetInstance().GetHDSpriteFromSticker(sticker, SetHDStickerSprite);

            isFloydSticker = sticker.GetStickerType() == Sticker.Type.FLOYD;
            stickerType = sticker.GetStickerType();
            tweenScale.curve = isFloydSticker ? floydAppearCurve : appearCurve;
            materialManager.SetMaterial(stickerMaterials[(int)sticker.GetStickerType()]);

            // Setup aniomation to start
            if (stickerType == Sticker.Type.FLOYD)
            {
                stickerAnimator.enabled = true;
            }

            if (stickerType == Sticker.Type.EPIC || stickerType == Sticker.Type.LEGENDARY)
            {
                // Set scale for the glow
                glowFX.rectTransform.localScale = new Vector3(sticker.GetGlowScaleX(), sticker.GetGlowScaleY(), 0) * 5;

                // Set displacement for the glow
                glowFX.transform.localPosition = new Vector3(sticker.GetGlowDisplacementX(), sticker.GetGlowDisplacementY(), 0);

                // Set rotaiton for the glow
                glowFX.rectTransform.Rotate(new Vector3(0, 0, sticker.GetGlowRotationZ()));

                // Setting radial scale of 0-1 to determine the size of the glow
                float minMaxAccurateSize = Mathf.Max(sticker.GetGlowScaleX(), sticker.GetGlowScaleY());
                // The radial effect uses the larger glow scale on every axis. For example, glow
                // scales 0.6 and 0.8 give a uniform 0.8.
                radialFX.rectTransform.localScale = new Vector3(minMaxAccurateSize, minMaxAccurateSize, minMaxAccurateSize);

                // Positioning the radialFX above the sticker
                radialFX.transform.localPosition = new Vector3(sticker.GetGlowDisplacementX(), sticker.GetGlowDisplacementY(), 0);

                // Without a glow sprite, the glow keeps its current sprite, which is null after a
                // pool reset.
                if (sticker.GetGlowSprite() != null)
                {
                    glowFX.sprite = sticker.GetGlowSprite();
                }

                if (stickerType == Sticker.Type.EPIC)
                {
                    epicParticles.gameObject.SetActive(true);
                    radialFX.gameObject.SetActive(true);

                    radialFX.color = radialEpicColor;
                    glowFX.color = epicColor;
                }

                if (stickerType == Sticker.Type.LEGENDARY)
                {
                    legendaryParticles.gameObject.SetActive(true);
                    radialFX.gameObject.SetActive(true);

                    radialFX.color = radialLegendaryColor;
                    glowFX.color = legendaryColor;
                }
            }
            else
            {
                glowFX.gameObject.SetActive(false);
            }


            // The movement cap for the floyd stickers is reduced due to their scaling
            if (isFloydSticker)
            {
                // For example, a cap of x −500..500 and y −700..700 becomes x −250..250 and y
                // about −467..467. PoolOnDestroy restores the original cap, so the reduction does
                // not compound across reuses.
                movementCap.xMin = movementCap.xMin / 2;
                movementCap.xMax = movementCap.xMax / 2;
                movementCap.yMin = movementCap.yMin / 1.5f;
                movementCap.yMax = movementCap.yMax / 1.5f;
            }

        }

        image.preserveAspect = true;
    }

    private void SetHDStickerSprite(Sprite stickerSprite)
    {
        // A null sprite from the loader leaves the image and its size unchanged. Otherwise the
        // rect becomes a stickerSize square, and preserveAspect fits non-square sprites inside it.
        if (stickerSprite != null)
        {
            image.sprite = stickerSprite;
            transformUI.sizeDelta = new Vector2(stickerSize, stickerSize);
        }
    }

    void Update()
    {
        var actualPos = transformUI.anchoredPosition;

        if (draging)
        {
            // The index is advanced before the write, so after a reset to 0 the first sample goes
            // into slot 1. Velocity is the change since the last frame over unscaled frame time:
            // 30 units in 0.016 s gives 1875 units/s.
            dragSpeeds[lastSpeedIndex = ++lastSpeedIndex % dragSpeeds.Length] = (actualPos - lastPosition) / Time.unscaledDeltaTime;
            lastPosition = actualPos;
        }

        if (draging == false && driftSpeed != Vector2.zero)
        {
            float multiplier = 1;

            // Exact equality works because the position is clamped to these limits at the end of
            // every frame. Touching a wall zeroes drift on that axis and brakes the other axis
            // harder.
            if (actualPos.x == movementCap.xMin || actualPos.x == movementCap.xMax)
            {
                multiplier = desacelerationWallMult;
                driftSpeed.x = 0;
            }
            if (actualPos.y == movementCap.yMin || actualPos.y == movementCap.yMax)
            {
                multiplier = desacelerationWallMult;
                driftSpeed.y = 0;
            }

            actualPos += driftSpeed * Time.unscaledDeltaTime;
            float lastDriftSpeedSqrMagnitude = driftSpeed.sqrMagnitude;
            driftSpeed -= driftSpeed.normalized * DRIFT_SPEED_DEASCELERATION * multiplier * Time.unscaledDeltaTime;

            //Check if we've stopped to stop velocity and avoid "quick invierted movement"
            if (driftSpeed.sqrMagnitude > lastDriftSpeedSqrMagnitude)
            {
                driftSpeed = Vector2.zero;
            }
        }

        // Clamping runs every frame, including during a drag, so OnDrag can push the sticker past
        // movementCap only until the next Update.
        actualPos.x = Mathf.Clamp(actualPos.x, movementCap.xMin, movementCap.xMax);
        actualPos.y = Mathf.Clamp(actualPos.y, movementCap.yMin, movementCap.yMax);
        transformUI.anchoredPosition = actualPos;

        UpdateScale();
    }

    /// <summary>
    /// Each frame moves the scale by one unit per scaleDuration, toward pressedScale while scaling
    /// and back toward 1 otherwise. With the defaults 0.3 s and 4, growing from 1 takes about 0.9
    /// s. Below 1, nothing changes unless scaling, which leaves the appear and save tweens alone. A
    /// long press at such a scale snaps it straight to 1.
    /// </summary>
    void UpdateScale()
    {
        Vector3 scale = transform.localScale;
        float dScale = 0;

        if (scaling && scale.x < pressedScale)
        {
            dScale = Time.unscaledDeltaTime / scaleDuration;
        }
        else if (!scaling && scale.x > 1)
        {
            dScale = -Time.unscaledDeltaTime / scaleDuration;
        }

        if (dScale != 0)
        {
            scale.x = Mathf.Clamp(scale.x + dScale, 1, pressedScale);
            scale.y = Mathf.Clamp(scale.y + dScale, 1, pressedScale);
            scale.z = Mathf.Clamp(scale.z + dScale, 1, pressedScale);

            transform.localScale = scale;
        }
    }

    public void OnPointerDown(PointerEventData eventData)
    {
        // Starts the long-press timer and clears the sampled speeds and any drift, so a touch
        // stops a flicked sticker at once.
        pressTime = Time.unscaledTime;
        lastPosition = transformUI.anchoredPosition;
        lastSpeedIndex = 0;
        for (int i = 0; i < dragSpeeds.Length; ++i)
        {
            dragSpeeds[i] = Vector2.zero;
        }
        driftSpeed = Vector2.zero;
    }

    public void OnPointerUp(PointerEventData eventData)
    {
        // Ends the long press; UpdateScale then shrinks the sticker back toward 1.
        pressTime = -1;
        _scaling = false;
    }

    public void OnBeginDrag(PointerEventData eventData)
    {
        draging = true;
    }

    public void OnDrag(PointerEventData eventData)
    {
        // Moving the sticker to the last sibling draws it above the other stickers while it is
        // dragged.
        transform.SetAsLastSibling();
        transformUI.anchoredPosition += eventData.delta * screenToCanvasRatio;
    }

    public void OnEndDrag(PointerEventData eventData)
    {
        // Averages the sampled speeds into the release drift. Samples 800, 1200, 1000 and 1000 on
        // x give 1000 units/s. Slots not written since the press count as zero and lower the
        // average.
        draging = false;

        driftSpeed = Vector2.zero;
        foreach (Vector2 speed in dragSpeeds)
        {
            driftSpeed += speed;
        }
        driftSpeed /= (float)dragSpeeds.Length;
    }

    /// <summary>
    /// Must be called before SaveToAlbumAnimation and OnSaved, which read the album position and
    /// animator stored here.
    /// </summary>
    public void SetAlbumTransform(RectTransform albumTransform)
    {
        albumPos = albumTransform;
        albumAnimator = albumTransform.GetComponent<Animator>();
    }

    public void AppearAnimation()
    {
        // The target is random within minMaxXPos and minMaxYPos at depth zDistance, with a random
        // tilt of up to maxRot either way.
        Vector3 finalPos = new Vector3(UnityEngine.Random.Range(minMaxXPos.x, minMaxXPos.y), UnityEngine.Random.Range(minMaxYPos.x, minMaxYPos.y), zDistance);
        float finalRot = Random.Range(-maxRot, maxRot);

        if (isFloydSticker)
        {
            finalPos = new Vector3(0, 0, floydStickerZDistance);
            finalRot = 0;
        }

        // Floyd stickers start the tween at their centre target, so they do not travel. Other
        // stickers move from where they currently are.
        tweenPos.from = isFloydSticker ? finalPos : transformUI.anchoredPosition3D;
        tweenPos.to = new Vector3(finalPos.x, finalPos.y, finalPos.z);
        
        tweenRot.angle = finalRot;
        // Rotation uses the position tween's duration, so both tweens finish together.
        tweenRot.duration = tweenPos.duration;

        tweenRot.Play();
        tweenPos.Play();
        tweenScale.Play();
    }

    public void SaveToAlbumAnimation()
    {
        // A random delay of 0.2–0.6 s and a random duration from minMaxDuration stagger the
        // stickers when all are saved at once. Rotation reuses both values; scale reuses only the
        // delay.
        tweenPos.delay = UnityEngine.Random.Range(0.2f, 0.6f);
        tweenPos.duration = UnityEngine.Random.Range(minMaxDuration.x, minMaxDuration.y);
        tweenPos.from = transformUI.anchoredPosition3D;
        // The album position is shifted by half the reference width and minus half the reference
        // height, and the sticker keeps its depth. With a 1536×2048 reference, an album at (−600,
        // 900) gives (168, −124).
        tweenPos.to = new Vector3(albumPos.anchoredPosition3D.x + canvasScaler.referenceResolution.x * 0.5f, albumPos.anchoredPosition3D.y - canvasScaler.referenceResolution.y * 0.5f, transformUI.anchoredPosition3D.z);
        tweenPos.SetFinishActionFinish(OnSaved);

        tweenScale.curve = saveCurve;
        tweenScale.delay = tweenPos.delay;
        tweenScale.from = transform.localScale;
        tweenScale.to = endScale;

        tweenRot.delay = tweenPos.delay;
        tweenRot.duration = tweenPos.duration;

        tweenRot.Play();
        tweenPos.Play();
        tweenScale.Play();

        WwiseEventManager.SendSFXEvent(UI_STICKER_MOVE, gameObject);
    }

    public bool isSpriteLoaded()
    {
        return image.sprite != null;
    }

    /// <summary>
    /// Starts the save tween on every registered sticker.
    /// </summary>
    public static void SaveAllStickersToAlbum()
    {
        foreach (DragueableUIStickers sticker in allStickers)
        {
            sticker.SaveToAlbumAnimation();
        }
    }

    /// <summary>
    /// True only if every registered sticker has finished its save tween. An empty registry returns
    /// true.
    /// </summary>
    public static bool AreAllStickersSaved()
    {
        bool saved = true;
        foreach (DragueableUIStickers sticker in allStickers)
        {
            saved &= sticker.saved;
        }
        return saved;
    }

    /// <summary>
    /// Iterates over a snapshot of the registry, returning each sticker to the pool 0.15 s apart in
    /// real time, then empties the registry.
    /// </summary>
    public static System.Collections.IEnumerator DestroyAllStickers()
    {
        var stickers = allStickers.ToArray();
        for (int i = 0; i < stickers.Length; ++i)
        {
            Pool.Destroy(stickers[i].gameObject);
            yield return new WaitForSecondsRealtime(0.15f);
        }
        allStickers.Clear();
    }

    public static bool AreActiveStickers()
    {
        return allStickers.Count > 0;
    }

    /// <summary>
    /// Runs when the save position tween finishes. It flashes the album, plays the sum sound, marks
    /// the sticker saved for AreAllStickersSaved and hides it.
    /// </summary>
    private void OnSaved()
    {
        albumAnimator.SetTrigger(ALBUMFLASH_TRIGGER);
        WwiseEventManager.SendSFXEvent(UI_STICKER_SUM, gameObject);
        saved = true;
        gameObject.SetActive(false);
    }
}
