/*
 * Fills a shop description panel from a StickerPackBoxInfo. It shows the total sticker count, the
 * coins, the total number of packs, and the minimum rare and epic counts, and adds one content row
 * per pack type with a non-zero amount.
 */
using UnityEngine;
using UnityEngine.UI;


public class StickerPackBuyDescription : MonoBehaviour
{
    [SerializeField]
    private GameObject contentPrefab;
    [SerializeField]
    private Transform contDescs;
    [SerializeField]
    private Text totalStickerAmountText;
    [SerializeField]
    private Text coinsAmountText;
    [SerializeField]
    private Text containsAtLeastRareText;
    [SerializeField]
    private Text containsAtLeastEpicText;
    [SerializeField]
    private Text packsStickersCount;

    private string REGULAR_TYPE_ID = "SHOP_DESC_PACK_TYPE_REGULAR";
    private string SPECIAL_TYPE_ID = "SHOP_DESC_PACK_TYPE_SPECIAL";
    private string MAGIC_TYPE_ID = "SHOP_DESC_PACK_TYPE_MAGIC";
    private string ULTRA_TYPE_ID = "SHOP_DESC_PACK_TYPE_ULTRA";


    public void Initialize(StickerPackBoxInfo info)
    {

        totalStickerAmountText.text = info.totalStickers.ToString();
        coinsAmountText.text = Functions.NumericFormat(info.coins).ToString();
        // The pack total sums all four types; 2 regular plus 1 magic shows "3".
        packsStickersCount.text = (info.magicPacksAmount + info.regularPacksAmount + info.specialPacksAmount + info.ultraPacksAmount).ToString();

        // A minimum of zero hides the whole row, the text's parent, instead of showing 0.
        if (info.rareStickersAtLeast == 0)
        {
            containsAtLeastRareText.transform.parent.gameObject.SetActive(false);
        }
        else
        {
            containsAtLeastRareText.text = info.rareStickersAtLeast.ToString();
        }
        if (info.epicStickersAtLeast == 0)
        {
            containsAtLeastEpicText.transform.parent.gameObject.SetActive(false);
        }
        else
        {
            containsAtLeastEpicText.text = info.epicStickersAtLeast.ToString();
        }

        // Each row is moved to sibling index 0, so the row created last comes first. With all four
        // types, the new children are ordered regular, special, magic, ultra, ahead of any
        // children already there.
        if (info.ultraPacksAmount > 0)
        {
            GameObject goUltraCont = Instantiate(contentPrefab, contDescs) as GameObject;
            StickerContent ultraCont = goUltraCont.GetComponent<StickerContent>();
            // Each row gets the pack count as text plus the type id string for its pack type.
            ultraCont.Initialize(info.ultraPacksAmount.ToString(), ULTRA_TYPE_ID);
            goUltraCont.transform.SetSiblingIndex(0);
        }

        if (info.magicPacksAmount > 0)
        {
            GameObject goMagicCont = Instantiate(contentPrefab, contDescs) as GameObject;
            StickerContent magicCont = goMagicCont.GetComponent<StickerContent>();
            magicCont.Initialize(info.magicPacksAmount.ToString(), MAGIC_TYPE_ID);
            goMagicCont.transform.SetSiblingIndex(0);
        }

        if (info.specialPacksAmount > 0)
        {
            GameObject goSpecialCont = Instantiate(contentPrefab, contDescs) as GameObject;
            StickerContent specialCont = goSpecialCont.GetComponent<StickerContent>();
            specialCont.Initialize(info.specialPacksAmount.ToString(), SPECIAL_TYPE_ID);
            goSpecialCont.transform.SetSiblingIndex(0);
        }

        if (info.regularPacksAmount > 0)
        {
            GameObject goRegularCont = Instantiate(contentPrefab, contDescs) as GameObject;
            StickerContent regularCont = goRegularCont.GetComponent<StickerContent>();
            regularCont.Initialize(info.regularPacksAmount.ToString(), REGULAR_TYPE_ID);
            goRegularCont.transform.SetSiblingIndex(0);
        }
    }


}
