/*
 * A sticker pack whose Populate gives it exactly one FLOYD sticker and empty arrays for every
 * other rarity. Its coins and plutonium come from two ranges. Populate calls Populate on both
 * ranges, and GetCoins and GetGems then read them through GetValue.
 */
using System;
using UnityEngine;

[Serializable]
public class FloydStickerPack : StickerPack {
    [SerializeField] private RangedValue        coins;
    [SerializeField] private RangedValue        plutonium;

    public FloydStickerPack() {
        coins     = new RangedValue();
        plutonium = new RangedValue();

        commonStickersAmount    = 0;
        rareStickersAmount      = 0;
        epicStickersAmount      = 0;
        legendaryStickersAmount = 0;
        floydStickersAmount     = 1;
    }

    /// <summary>
    /// The gem bounds go into the plutonium range, which GetGems reads. floydStickersAmount is
    /// taken as given, while the other four amounts are set to zero.
    /// </summary>
    public FloydStickerPack(int minCoins, int maxCoins, int minGems, int maxGems, int floydStickersAmount) {
        coins     = new RangedValue();
        plutonium = new RangedValue();

        coins.min = minCoins;
        coins.max = maxCoins;
        plutonium.min = minGems;
        plutonium.max = maxGems;

        commonStickersAmount    = 0;
        rareStickersAmount      = 0;
        epicStickersAmount      = 0;
        legendaryStickersAmount = 0;
        this.floydStickersAmount = floydStickersAmount;
    }

    public override StickerPack Clone() {
        FloydStickerPack newInstance = new FloydStickerPack();
        newInstance = (FloydStickerPack)CloneGenericParamsTo(newInstance);
        newInstance.coins = coins;
        newInstance.plutonium = plutonium;

        newInstance.origin = origin;
        return newInstance;
    }

    override public void Populate(string creator, int qtyNewSticker = 0) {
        origin = creator;
        commonStickers    = new Sticker[0];
        rareStickers      = new Sticker[0];
        epicStickers      = new Sticker[0];
        legendaryStickers = new Sticker[0];
        // Populate always makes a one-slot array, whatever floydStickersAmount holds. The
        // StickerManager picks the sticker at random.
        floydStickers     = new Sticker[1];

        floydStickers[0] = Singleton<StickerManager>.GetInstance().GetRandomFloydSticker();

        coins.Populate();
        plutonium.Populate();
    }

    override public int GetCoins() {
        return coins.GetValue();
    }

    override public int GetGems() {
        return plutonium.GetValue();
    }
}
