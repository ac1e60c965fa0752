/*
 * A sticker pack whose coin and gem rewards come from two ranged values and whose stickers are
 * drawn at random per rarity each time Populate runs. Populate draws each tier's configured count
 * from StickerManager, then passes a running count of unowned stickers through CheckNewSticker
 * tier by tier to meet the requested number of new stickers. It may then move one sticker up a
 * tier, and finally rolls both ranged values. GetCoins and GetGems read the rolled values, so they
 * are meant to be called after Populate.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Linq;

[Serializable]
public class RndStickerPack : StickerPack
{
    [SerializeField]
    private RangedValue coins;
    [SerializeField]
    private RangedValue plutonium;
    /// <summary>
    /// Chance that one sticker of the pack is upgraded a tier on Populate.
    /// </summary>
    float probabilityToBeBetter;

    public RndStickerPack()
    {
        coins = new RangedValue();
        plutonium = new RangedValue();
    }
    /// <summary>
    /// The gem bounds are stored in the plutonium field, which is what GetGems reads.
    /// </summary>
    public RndStickerPack(int minCoins, int maxCoins, int minGems, int maxGems, int commonStickersAmount, int rareStickersAmount, int epicStickersAmount, int legendaryStickersAmount, float probabilityToBeBetter)
    {
        this.coins = new RangedValue();
        this.plutonium = new RangedValue();
        this.coins.min = minCoins;
        this.coins.max = maxCoins;
        this.plutonium.min = minGems;
        this.plutonium.max = maxGems;
        this.commonStickersAmount = commonStickersAmount;
        this.rareStickersAmount = rareStickersAmount;
        this.epicStickersAmount = epicStickersAmount;
        this.legendaryStickersAmount = legendaryStickersAmount;
        this.probabilityToBeBetter = probabilityToBeBetter;
        // This pack never asks for floyd stickers, and Populate leaves floydStickers empty.
        this.floydStickersAmount = 0;
    }
    public override StickerPack Clone()
    {
        RndStickerPack clone = new RndStickerPack();

        // The cast needs CloneGenericParamsTo to return a RndStickerPack; any other type throws
        // InvalidCastException.
        clone = (RndStickerPack)CloneGenericParamsTo(clone);

        clone.coins = this.coins;
        clone.plutonium = this.plutonium;
        clone.probabilityToBeBetter = this.probabilityToBeBetter;
        clone.origin = origin;

        return clone;
    }

    // replaces no-owned-yet stickers for new ones
    public override void Populate(String creator, int qtyNewStickers = 0)
    {
        // The creator string is stored as origin, and StickerPackArt later reports it in its
        // open-pack analytics event.
        origin = creator;

        // This value is drawn once per call and used only for the tier-upgrade roll below.
        // Random.value is never negative, so a probability of 0 never upgrades.
        float random = UnityEngine.Random.value;
        int newCount = 0;

        commonStickers = new Sticker[0];
        rareStickers = new Sticker[0];
        epicStickers = new Sticker[0];
        legendaryStickers = new Sticker[0];
        // floydStickers is left empty here because nothing below refills it.
        floydStickers = new Sticker[0];

        commonStickers = Singleton<StickerManager>.GetInstance().GetRandomStickers(commonStickersAmount, Sticker.Type.COMMON);
        rareStickers = Singleton<StickerManager>.GetInstance().GetRandomStickers(rareStickersAmount, Sticker.Type.RARE);
        epicStickers = Singleton<StickerManager>.GetInstance().GetRandomStickers(epicStickersAmount, Sticker.Type.EPIC);
        legendaryStickers = Singleton<StickerManager>.GetInstance().GetRandomStickers(legendaryStickersAmount, Sticker.Type.LEGENDARY);

        // newCount carries over from tier to tier, so qtyNewStickers is one quota for the whole
        // pack. For example, with a quota of 2 and commons [owned, owned, unowned], the commons
        // use up both slots and the rare, epic and legendary groups are left untouched.
        newCount = CheckNewSticker(commonStickers, qtyNewStickers, newCount, Sticker.Type.COMMON);
        newCount = CheckNewSticker(rareStickers, qtyNewStickers, newCount, Sticker.Type.RARE);
        newCount = CheckNewSticker(epicStickers, qtyNewStickers, newCount, Sticker.Type.EPIC);
        newCount = CheckNewSticker(legendaryStickers, qtyNewStickers, newCount, Sticker.Type.LEGENDARY);

        // Lists are used so that the upgrade step can add a sticker to one tier and remove one
        // from the tier below.
        List<Sticker> rndCommon = new List<Sticker>();
        rndCommon.AddRange(commonStickers);
        List<Sticker> rndRares = new List<Sticker>();
        rndRares.AddRange(rareStickers);
        List<Sticker> rndEpics = new List<Sticker>();
        rndEpics.AddRange(epicStickers);
        List<Sticker> rndLeg = new List<Sticker>();
        rndLeg.AddRange(legendaryStickers);

        // At most one upgrade happens per call, and it targets the highest non-empty tier among
        // epic, rare and common. Legendary stickers are never upgraded. If no replacement is
        // found, every tier stays as drawn.
        if (random < probabilityToBeBetter)
        {
            if (rndEpics.Count > 0)
            {
                Sticker legendaryWhithoutOwned = null;
                // If the checked epic is unowned, the replacement is an unowned legendary not
                // already in the pack. If it is owned, any legendary may be picked, including a
                // duplicate.
                if (!Singleton<StickerManager>.GetInstance().IsOwned(rndEpics[0]))
                {
                    legendaryWhithoutOwned = Singleton<StickerManager>.GetInstance().GetRandomNewStickerNotContainedInArray(Sticker.Type.LEGENDARY, rndLeg.ToArray());
                }
                else
                {
                    legendaryWhithoutOwned = Singleton<StickerManager>.GetInstance().GetRandomSticker(Sticker.Type.LEGENDARY);
                }
                if (legendaryWhithoutOwned != null)
                {
                    rndLeg.Add(legendaryWhithoutOwned);
                    // Index 0 is removed because it is the sticker whose ownership decided which
                    // kind of replacement was used.
                    rndEpics.RemoveAt(0);
                }
            }
            else if (rndRares.Count > 0)
            {
                Sticker epicWhithoutOwned = null;
                if (!Singleton<StickerManager>.GetInstance().IsOwned(rndRares[0]))
                {
                    epicWhithoutOwned = Singleton<StickerManager>.GetInstance().GetRandomNewStickerNotContainedInArray(Sticker.Type.EPIC, rndEpics.ToArray());
                }
                else
                {
                    epicWhithoutOwned = Singleton<StickerManager>.GetInstance().GetRandomSticker(Sticker.Type.EPIC);
                }
                if (epicWhithoutOwned != null)
                {
                    rndEpics.Add(epicWhithoutOwned);
                    rndRares.RemoveAt(0);
                }
            }
            else if (rndCommon.Count > 0)
            {
                Sticker rareWhithoutOwned = null;
                if (!Singleton<StickerManager>.GetInstance().IsOwned(rndCommon[0]))
                {
                    rareWhithoutOwned = Singleton<StickerManager>.GetInstance().GetRandomNewStickerNotContainedInArray(Sticker.Type.RARE, rndRares.ToArray());
                }
                else
                {
                    rareWhithoutOwned = Singleton<StickerManager>.GetInstance().GetRandomSticker(Sticker.Type.RARE);
                }
                if (rareWhithoutOwned != null)
                {
                    rndRares.Add(rareWhithoutOwned);
                    rndCommon.RemoveAt(0);
                }
            }
        }

        commonStickers = rndCommon.ToArray();
        rareStickers = rndRares.ToArray();
        epicStickers = rndEpics.ToArray();
        legendaryStickers = rndLeg.ToArray();

        // The currency rolls come after the stickers, so GetCoins and GetGems reflect this call.
        this.coins.Populate();
        this.plutonium.Populate();
    }



    /// <summary>
    /// Returns the running new-sticker count after this group. First it counts every unowned
    /// sticker, which can take the count past the quota. Then, while still under the quota, it
    /// swaps owned stickers in place for unowned ones of the same type. Passing the group itself as
    /// the exclusion array keeps a swap from repeating any sticker already in the group, including
    /// earlier swaps. With the default quota of 0, nothing is swapped and 0 is returned.
    /// </summary>
    private int CheckNewSticker(Sticker[] stickerGroup, int qtyNewStickers, int newCount, Sticker.Type type)
    {
        Sticker rndSticker;
        if (newCount < qtyNewStickers)
        {
            for (int i = 0; i < stickerGroup.Length; i++)
            {
                if (!Singleton<StickerManager>.GetInstance().IsOwned(stickerGroup[i]))
                {
                    newCount++;
                }
            }
            if (newCount < qtyNewStickers)
            {
                for (int i = 0; i < stickerGroup.Length; i++)
                {
                    if (Singleton<StickerManager>.GetInstance().IsOwned(stickerGroup[i]) && newCount < qtyNewStickers)
                    {
                        rndSticker = Singleton<StickerManager>.GetInstance().GetRandomNewStickerNotContainedInArray(type, stickerGroup);
                        // If no unowned sticker of this type is left, the owned one stays and the
                        // count is not raised.
                        if (rndSticker != null)
                        {
                            stickerGroup[i] = rndSticker;
                            newCount++;
                        }
                    }
                }
            }
        }

        return newCount;
    }




    public override int GetCoins()
    {
        return this.coins.GetValue();
    }

    public override int GetGems()
    {
        return this.plutonium.GetValue();
    }
}
