/*
 * Promotion screen that grants a fixed sticker pack on purchase. Start holds off the album's
 * sticker check by raising its counter. A purchase finds the pack pair whose promotion type
 * matches, builds the pack, grants its goodies, hides this screen through the animator and opens
 * the pack-opening screen. When that screen is gone, or if this one is destroyed first, the hold
 * is released and the album check runs. The holdsStickerCheck flag makes sure this release happens
 * only once.
 */
using System.Collections;
using UnityEngine;

public class PackPromoScreen : GenericPromoScreen
{
    /// <summary>
    /// Inspector entry that maps a promotion type to the fixed pack asset it grants.
    /// </summary>
    [System.Serializable]
    public class PromoPackPair
    {
        public FixedStickerPackSO stickerpack;

        public StickerPack.PackType packType = StickerPack.PackType.LENGTH;

        public Promotion.PromotionType promoType = Promotion.PromotionType.None;
    }

    [SerializeField]
    private PromoPackPair[] stickerPacks;

    private static int hiddenHash = Animator.StringToHash("Hidden");

    private Animator animator;

    private bool holdsStickerCheck;

    protected override void Start()
    {
        base.Start();
        if (Singleton<Album>.GetInstance() != null)
        {
            // Paired with the decrement in ShowStickerScreen or OnDestroy, which then runs CheckForSticker.
            Singleton<Album>.GetInstance().checkStickersCounter++;
            holdsStickerCheck = true;
        }
    }

    public override void ConfigureScreen(Promotion promo, PromotionScreen.Source source)
    {
        base.ConfigureScreen(promo, source);
        // animator is assigned only here, so PromotionPurchased depends on ConfigureScreen having
        // run first.
        animator = GetComponent<Animator>();
        animator.SetBool(hiddenHash, false);
    }

    protected override void PromotionPurchased()
    {
        base.PromotionPurchased();
        PromoPackPair srickerPack = GetSrickerPack(promotion);
        // The == null on the asset uses Unity's equality, so an unassigned or destroyed asset
        // counts as missing.
        if (srickerPack != null && !(srickerPack.stickerpack == null))
        {
            // Asks for as many stickers as the asset lists.
            StickerPack stickerpack = srickerPack.stickerpack.Populate(srickerPack.stickerpack.stickers.Length, "promo");
            Singleton<StickerManager>.GetInstance().GetStickerPackGoodies(stickerpack);
            animator.SetBool(hiddenHash, true);
            StartCoroutine(ShowStickerScreen(stickerpack));
        }
    }

    private IEnumerator ShowStickerScreen(StickerPack stickerpack)
    {
        StickerPack[] packs = new StickerPack[1]
        {
            stickerpack
        };
        GameObject openPacksScreen = Singleton<UIWidgetMaker>.GetInstance().MakeOpenPacksScreen(packs, true);
        // Waits one frame at a time until the pack-opening screen is destroyed; Unity's equality
        // makes a destroyed GameObject compare equal to null.
        while (openPacksScreen != null)
        {
            yield return null;
        }
        if (holdsStickerCheck && Singleton<Album>.GetInstance() != null)
        {
            holdsStickerCheck = false;
            Singleton<Album>.GetInstance().checkStickersCounter--;
            Singleton<Album>.GetInstance().CheckForSticker();
        }
        Destroy();
    }

    protected override void OnDestroy()
    {
        if (holdsStickerCheck && Singleton<Album>.GetInstance() != null)
        {
            holdsStickerCheck = false;
            Singleton<Album>.GetInstance().checkStickersCounter--;
            Singleton<Album>.GetInstance().CheckForSticker();
        }
        base.OnDestroy();
    }

    /// <summary>
    /// Returns the first pair whose promotion type matches, or null for a null promotion or no
    /// match. An earlier entry shadows later ones with the same type.
    /// </summary>
    private PromoPackPair GetSrickerPack(Promotion promo)
    {
        if (promo == null)
        {
            return null;
        }
        for (int i = 0; i < stickerPacks.Length; i++)
        {
            if (stickerPacks[i].promoType == promo.GetPromotionType())
            {
                return stickerPacks[i];
            }
        }
        return null;
    }
}
