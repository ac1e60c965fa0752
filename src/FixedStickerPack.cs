/*
 * A sticker pack with set coin and gem amounts and a hand-picked sticker list. Clone copies these
 * settings into a new instance. Populate sorts the list into the per-rarity arrays and swaps any
 * owned FLOYD sticker for a random one. GetXP returns a non-negative overrideXP in place of the
 * base value.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class FixedStickerPack : StickerPack{

	[SerializeField]
	public int coins;
	
	[SerializeField]
	public int gems;
	
	[SerializeField]
	public Sticker[] stickers;

	[SerializeField]
	public int overrideXP = -1;

	public override int GetCoins(){
		return coins;
	}
	
	public override int GetGems(){
		return gems;
	}

	public override StickerPack Clone(){
		FixedStickerPack newInstance = new FixedStickerPack();
		newInstance = (FixedStickerPack)CloneGenericParamsTo(newInstance);
		newInstance.coins = coins;
		newInstance.gems = gems;
		// A fresh array keeps the clone's sticker list separate from this pack's array.
		newInstance.stickers = new Sticker[stickers.Length];
		for(int i = 0; i < stickers.Length; i++)
			newInstance.stickers[i] = stickers[i];

		newInstance.overrideXP = overrideXP;

		newInstance.origin = origin;
		return newInstance;
	}

	public override void Populate(string creator, int qtyNewStickers=0) {

		origin = creator;
		List<Sticker> common     =   new List<Sticker>();
		List<Sticker> rare       =   new List<Sticker>();
		List<Sticker> epic       =   new List<Sticker>();
		List<Sticker> legendary  =   new List<Sticker>();
		List<Sticker> floyd      =   new List<Sticker>();

		for(int i=0; i<stickers.Length; i++) {
			switch (stickers[i].GetStickerType()) {
				case Sticker.Type.COMMON:
					common.Add(stickers[i]);
				break;
				case Sticker.Type.RARE:
					rare.Add(stickers[i]);
				break;
				case Sticker.Type.EPIC:
					epic.Add(stickers[i]);
				break;
				case Sticker.Type.LEGENDARY:
					legendary.Add(stickers[i]);
				break;
				case Sticker.Type.FLOYD:
					floyd.Add(stickers[i]);
				break;
			}
		}
		// Each FLOYD sticker that the StickerManager reports as owned is replaced in place by a
		// random FLOYD sticker it supplies.
		for (int i = 0; i < floyd.Count; i++)
		{
			if (Singleton<StickerManager>.GetInstance().IsOwned(floyd[i]))
			{
				floyd[i] = Singleton<StickerManager>.GetInstance().GetRandomFloydSticker();
			}
		}
		commonStickers       =   common.ToArray();
		rareStickers         =   rare.ToArray();
		epicStickers         =   epic.ToArray();
		legendaryStickers    =   legendary.ToArray();
		floydStickers        =   floyd.ToArray();
	}

	public override int GetXP(){
		if(overrideXP>-1)
			return overrideXP;

		return base.GetXP();
	}
}
