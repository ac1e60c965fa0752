/*
 * Drives one sticker pack on the opening screen, from closed art to revealed stickers.
 * SetupPackType picks the material, glow colour and animator controller. SetupStickers flattens
 * the pack's tiers into stickerList. ReadyArt spawns hidden draggable stickers and waits for their
 * sprites. OpenPack waits for that art, plays the opening, reveals the stickers after one
 * real-time second, notifies the screen, then sends analytics, a flare and a rarity sound.
 * PoolOnDestroy clears this state so a pooled instance can show a different pack.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using System.Collections;
using UnityEngine.UI;
using TaldeDex;

public class StickerPackArt : MonoBehaviour, IPoolable
{
    public StickerPack stickersPack { get; private set; }

    [SerializeField]
    private DragueableUIStickers stickerPrefab;
    [SerializeField]
    private GameObject flareEffectPrefab;

    private Action onPackOpened;
    private RectTransform albumTransform;

    [HideInInspector]
    public Animator animator;

    [SerializeField]
    private RuntimeAnimatorController packsAnimController;
    [SerializeField]
    private RuntimeAnimatorController freePackAnimController;

    /// <summary>
    /// The trigger and state names are hashed once per instance, so animator calls avoid string
    /// lookups.
    /// </summary>
    private int open_trigger_hash = Animator.StringToHash("open");
    private int entry_state_hash = Animator.StringToHash("Entry");

    /// <summary>
    /// Set at the start of the open coroutine, so a second OpenPack does nothing until
    /// PoolOnDestroy clears it.
    /// </summary>
    public bool opened = false;

    [SerializeField]
    private GameObject[] glowsParent;
    [SerializeField]
    private Image[] glows;
    [SerializeField]
    private Color[] glowColors;

    [SerializeField]
    private GameObject FX02spriteParent;

    [SerializeField]
    private float glowLerpDuration = 1f;
    [SerializeField]
    private float openStickerPackWaitTime = 2f;
    [SerializeField]
    private float openFreeStickerPackWaitTime = 0.5f;

    [SerializeField]
    private float flareDurationStickers;
    [SerializeField]
    private float flareScaleStickers;
    [SerializeField]
    private Color flareColorStickers;

    [SerializeField]
    private GameObject closedPackArtParent;
    [SerializeField]
    private GameObject openPackArtParent;

    private Vector3 originalPosition;

    [SerializeField]
    StickerPackQualityMatSel matSelector;

    StickerPack.PackType packType;

    /// <summary>
    /// Only SetReadyToOpen sets this and only IsReadyToOpen reads it; opening here is not gated on
    /// it.
    /// </summary>
    bool readyToOpen = false;
    StickerEyeCandyOpenerScreen screen;

    private const String UI_STICKER_RARITY_01 = "ui_sticker_rarity_01";
    private const String UI_STICKER_RARITY_02 = "ui_sticker_rarity_02";
    private const String UI_STICKER_RARITY_03 = "ui_sticker_rarity_03";

    void Awake()
    {
        animator = GetComponent<Animator>();
        // Captured once, this position is what PoolOnDestroy restores both the closed and open art
        // to.
        originalPosition = closedPackArtParent.transform.localPosition;
    }

    public void PoolAwake(bool firstTime)
    {
        // Only on reuse is the animator sent back to its Entry state.
        if (!firstTime)
        {
            animator.Play(entry_state_hash);
        }
    }

    public void PoolStart(bool firstTime)
    {
    }

    public void PoolOnDestroy(bool realDestroy)
    {
        // A fresh list is needed because SetupStickers appends. Without it, a reused pack would
        // also show the previous pack's stickers.
        stickerList = new List<Sticker>();
        opened = false;
        readyToOpen = false;
        artReady = false;
        screen = null;
        animator.ResetTrigger(open_trigger_hash);
        transform.localScale = Vector3.one;
        closedPackArtParent.SetActive(true);
        closedPackArtParent.transform.localPosition = originalPosition;
        openPackArtParent.transform.localPosition = originalPosition;
        openPackArtParent.SetActive(false);
        if (flareEffect != null)
        {
            UnityEngine.Object.Destroy(flareEffect);
        }
        packOrigin = null;
    }

    public void SetAlbumTransform(RectTransform albumTransform)
    {
        this.albumTransform = albumTransform;
    }

    public void SetScreen(StickerEyeCandyOpenerScreen scr)
    {
        screen = scr;
    }


    public void SetupPackType(StickerPack.PackType type, String origin)
    {
        packType = type;
        packOrigin = origin;

        matSelector.SetMaterialOfType(packType);

        // The pack type's enum value indexes glowColors, clamped to the last entry. A value of 4
        // with three colours uses glowColors[2].
        int colorGradeLevel = (int)packType;
        foreach (GameObject glowParent in glowsParent)
        {
            foreach (Image glow in glowParent.GetComponentsInChildren<Image>())
            {
                glow.color = glowColors[Math.Min(colorGradeLevel, glowColors.Length - 1)];
            }

            // The switch runs once per glow parent and sets the same controller and FX transform
            // each time. With an empty glowsParent array, the controller and FX settings are left
            // unchanged.
            switch (packType)
            {
                case StickerPack.PackType.FREE:
                    glowParent.SetActive(false);
                    animator.runtimeAnimatorController = freePackAnimController;
                    FX02spriteParent.transform.localScale = UnityEngine.Vector3.one * 100f;
                    FX02spriteParent.transform.localPosition = new Vector3(0, 0, -1262);
                    break;
                case StickerPack.PackType.FLOYD:
                    glowParent.SetActive(true);
                    animator.runtimeAnimatorController = packsAnimController;
                    FX02spriteParent.transform.localScale = UnityEngine.Vector3.one * 175f;
                    FX02spriteParent.transform.localPosition = new Vector3(0, 0, -500);
                    break;
                // Unlike FLOYD, the default case also moves each glow parent back to its local
                // origin.
                default:
                    glowParent.SetActive(true);
                    animator.runtimeAnimatorController = packsAnimController;
                    FX02spriteParent.transform.localScale = UnityEngine.Vector3.one * 100f;
                    glowParent.transform.localPosition = Vector3.zero;
                    FX02spriteParent.transform.localPosition = new Vector3(0, 0, -1262);
                    break;
            }

        }
    }

    /// <summary>
    /// Stickers are appended in the order common, rare, epic, legendary, floyd, and that order is
    /// kept in dragUiStickers. Null tier arrays are skipped by the loop conditions.
    /// </summary>
    public void SetupStickers(StickerPack stickersPack)
    {
        this.stickersPack = stickersPack;
        for (int i = 0; stickersPack.commonStickers != null && i < stickersPack.commonStickers.Length; i++)
        {
            stickerList.Add(stickersPack.commonStickers[i]);
        }
        for (int i = 0; stickersPack.rareStickers != null && i < stickersPack.rareStickers.Length; i++)
        {
            stickerList.Add(stickersPack.rareStickers[i]);
        }
        for (int i = 0; stickersPack.epicStickers != null && i < stickersPack.epicStickers.Length; i++)
        {
            stickerList.Add(stickersPack.epicStickers[i]);
        }
        for (int i = 0; stickersPack.legendaryStickers != null && i < stickersPack.legendaryStickers.Length; i++)
        {
            stickerList.Add(stickersPack.legendaryStickers[i]);
        }
        for (int i = 0; stickersPack.floydStickers != null && i < stickersPack.floydStickers.Length; i++)
        {
            stickerList.Add(stickersPack.floydStickers[i]);
        }
    }

    private List<Sticker> stickerList = new List<Sticker>();

    private DragueableUIStickers[] dragUiStickers;
    private bool artReady = false;

    /// <summary>
    /// Must run after SetupStickers. It creates one pooled DragueableUIStickers per sticker as a
    /// sibling of this pack, at the pack's x and y but the parent's z, and keeps each hidden until
    /// opening. It then polls once per frame until every sprite reports loaded. The check runs
    /// before the first yield, so even with no stickers it waits one frame before setting artReady.
    /// </summary>
    public IEnumerator ReadyArt()
    {
        artReady = false;
        dragUiStickers = new DragueableUIStickers[stickerList.Count];

        int index = 0;
        foreach (Sticker stick in stickerList)
        {
            DragueableUIStickers uiSticker = Pool.Instantiate(stickerPrefab.gameObject).GetComponent<DragueableUIStickers>();
            uiSticker.transform.SetParent(this.transform.parent, false);
            uiSticker.transform.position = new Vector3(this.transform.position.x, this.transform.position.y, this.transform.parent.position.z );
            uiSticker.Initialize(stick);
            dragUiStickers[index] = uiSticker;
            uiSticker.gameObject.SetActive(false);
            ++index;
        }

        bool finished = false;
        while (!finished)
        {
            finished = true;
            for (int i = 0; i < dragUiStickers.Length; ++i)
            {
                // The AND keeps finished false while any one sprite is still loading.
                finished &= dragUiStickers[i].isSpriteLoaded();
            }
            yield return new WaitForEndOfFrame();
        }
        artReady = true;
    }

    private GameObject flareEffect;
    string packOrigin;

    private IEnumerator OpenPackCoroutine()
    {
        if (opened)
            yield break;

        opened = true;
        animator.enabled = true;

        StickerPackGyroRotation gyroRot = GetComponent<StickerPackGyroRotation>();
        StickerPackShaderShifter shaderShift = GetComponent<StickerPackShaderShifter>();
        if (gyroRot != null)
        {
            gyroRot.enabled = false;
        }

        // The opening waits here frame by frame until ReadyArt finishes, so ReadyArt has to have
        // been started.
        while (!artReady)
        {
            yield return null;
        }

        LerpGlow();

        animator.SetTrigger(open_trigger_hash);

        if (onPackOpened != null)
        {
            onPackOpened();
        }


        // A real-time wait is used, so the one-second delay ignores Time.timeScale.
        yield return new WaitForSecondsRealtime(1f);


        for (int i = 0; i < dragUiStickers.Length; ++i)
        {
            dragUiStickers[i].SetAlbumTransform(albumTransform);
            dragUiStickers[i].gameObject.SetActive(true);
            dragUiStickers[i].AppearAnimation();
        }

        // SetScreen must have been called before opening, since screen is used here without a null
        // check.
        screen.StickersReady();

        // With origin "Shop" and a FREE pack of 5 stickers, the event is action "OpenPack:Shop",
        // label "Pack:FREE" and value 5.
        String eventAction = String.Format("OpenPack:{0}", packOrigin);
        String eventLabel = String.Format("Pack:{0}", packType.ToString());
        long eventValue = stickerList.Count;
        TaldeDex.Services.GetInstance().GetAnalytics().SendEvent("Packs", eventAction, eventLabel, eventValue);

        SpawnFlareFx(flareScaleStickers, transform.position, flareDurationStickers, flareColorStickers);

        PlayRaritySounds();
    }

    /// <summary>
    /// Finds the highest sticker type by enum comparison, starting from COMMON, so an empty or
    /// all-common pack plays no sound. LEGENDARY and FLOYD share the third sound.
    /// </summary>
    private void PlayRaritySounds()
    {
        Sticker.Type highestRarityInPack = Sticker.Type.COMMON;
        foreach (Sticker sticker in stickerList)
        {
            if (sticker.GetStickerType() > highestRarityInPack)
            {
                highestRarityInPack = sticker.GetStickerType();
            }
        }

        switch (highestRarityInPack)
        {
            case Sticker.Type.RARE:
                WwiseEventManager.SendSFXEvent(UI_STICKER_RARITY_01, gameObject);
                break;
            case Sticker.Type.EPIC:
                WwiseEventManager.SendSFXEvent(UI_STICKER_RARITY_02, gameObject);
                break;
            case Sticker.Type.LEGENDARY:
                WwiseEventManager.SendSFXEvent(UI_STICKER_RARITY_03, gameObject);
                break;
            case Sticker.Type.FLOYD:
                WwiseEventManager.SendSFXEvent(UI_STICKER_RARITY_03, gameObject);
                break;
        }
    }

    public void SetOpenAction(Action action)
    {
        onPackOpened = action;
    }


    /// <summary>
    /// The flare is parented with its world position kept. Its local position is then set from the
    /// prefab's own position, which replaces the spawn position.
    /// </summary>
    private void SpawnFlareFx(float finalScale, Vector3 position, float duration, Color color)
    {
        GameObject flareEffectBlink = Pool.Instantiate(flareEffectPrefab, position, Quaternion.identity);
        flareEffectBlink.transform.SetParent(transform, true);
        flareEffectBlink.transform.localPosition = flareEffectPrefab.transform.position;
        flareEffectBlink.GetComponent<Image>().color = color;

        // The reference is kept so that PoolOnDestroy can destroy the flare when the pack goes
        // back to the pool.
        flareEffect = flareEffectBlink;

        // Both tweens share one duration: the alpha tween and the scale tween to a uniform
        // finalScale run over the same time.
        TweenUIGraphicAlpha tA = flareEffectBlink.GetComponent<TweenUIGraphicAlpha>();
        tA.duration = duration;
        tA.Play();

        TweenScale s = flareEffectBlink.GetComponent<TweenScale>();
        s.to = new Vector3(finalScale, finalScale, finalScale);
        s.duration = duration;
        s.Play();

    }


    /// <summary>
    /// Calling this again after opening starts a coroutine that exits at once because opened is
    /// set.
    /// </summary>
    public void OpenPack()
    {
        StartCoroutine(OpenPackCoroutine());
    }

    public void LerpGlow()
    {

        for (int i = 0; i < glows.Length; i++)
        {
            // The glows fade to zero alpha, and passing true makes the fade ignore Time.timeScale.
            glows[i].CrossFadeAlpha(0, glowLerpDuration, true);
        }
    }

    public void SetReadyToOpen()
    {
        readyToOpen = true;
    }

    public bool IsReadyToOpen()
    {
        return readyToOpen;
    }

    /// <summary>
    /// These wait times are serialized settings for callers; nothing in this class uses them.
    /// </summary>
    public float GetOpenStickerPackWaitTime()
    {
        return openStickerPackWaitTime;
    }

    public float GetOpenFreeStickerPackWaitTime()
    {
        return openFreeStickerPackWaitTime;
    }

}
