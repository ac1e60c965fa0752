/*
 * Describes a sticker pack: its type, origin, how many stickers of each rarity it holds and the
 * chosen stickers themselves. Subclasses supply prices, cloning and filling; CloneGenericParamsTo
 * copies the shared fields into a clone, and GetXP maps the pack type to an XPManager award.
 */
using System;
using UnityEngine;
using TaldeDex;
using Random = System.Random;

[System.Serializable]
public abstract class StickerPack {
	public enum PackType {
		REGULAR, SPECIAL, MAGIC, ULTRA, FREE, FLOYD, MEGATOMIC, JUMBO, TNT, PACK_OF_PACKS, BLOB, FRIEND, LENGTH
	}
	/// <summary>
	/// Populate draws val with UnityEngine.Random.Range on ints, so max is excluded: min 1 and max
	/// 4 give 1, 2 or 3. GetValue returns 0 until Populate runs.
	/// </summary>
	public class RangedValue {
		public int min;
		public int max;
		private int val;
		public void Populate() {
			val = UnityEngine.Random.Range(min, max);
		}
		public int GetValue() {
			return val;
		}
	}
	[HideInInspector]
	public Sticker[] commonStickers { get; set; }
	[HideInInspector]
	public Sticker[] rareStickers { get; set; }
	[HideInInspector]
	public Sticker[] epicStickers { get; set; }
	[HideInInspector]
	public Sticker[] legendaryStickers { get; set; }
	[HideInInspector]
	public Sticker[] floydStickers { get; set; }
	public PackType packType;
	public string origin;
	public int commonStickersAmount;
	public int rareStickersAmount;
	public int epicStickersAmount;
	public int legendaryStickersAmount;
	public int floydStickersAmount;
	/// <summary>
	/// Only eight of the types have a name here; the rest, such as JUMBO or TNT, give an empty
	/// string.
	/// </summary>
	public override string ToString() {
		switch (packType) {
			case PackType.REGULAR: return "REGULAR";
			case PackType.MAGIC: return "MAGIC";
			case PackType.SPECIAL: return "SPECIAL";
			case PackType.ULTRA: return "ULTRA";
			case PackType.FREE: return "FREE";
			case PackType.FLOYD: return "FLOYD";
			case PackType.BLOB: return "BLOB";
			case PackType.FRIEND: return "FRIEND";
			default: return string.Empty;
		}
	}
	/// <summary>
	/// Subclasses override this to fill the pack; the base version only logs.
	/// </summary>
	public virtual void Populate(string origin, int qtyNewStickers = 0) {
		Log.d("Not Implemented");
	}
	/// <summary>
	/// Sums the five amount fields, not the array lengths.
	/// </summary>
	public int GetTotalStickerAmount() {
		return commonStickersAmount + rareStickersAmount + epicStickersAmount + legendaryStickersAmount + floydStickersAmount;
	}
	public abstract int GetCoins();
	public abstract int GetGems();
	public abstract StickerPack Clone();
	/// <summary>
	/// Each sticker array is copied into a new array of the same length holding the same Sticker
	/// references, so replacing entries in the clone's arrays leaves this pack's arrays alone. All
	/// five arrays must be non-null, since their Length is read. Returns newOne for chaining.
	/// </summary>
	public StickerPack CloneGenericParamsTo(StickerPack newOne) {
		newOne.packType = packType;
		newOne.commonStickersAmount = commonStickersAmount;
		newOne.rareStickersAmount = rareStickersAmount;
		newOne.epicStickersAmount = epicStickersAmount;
		newOne.legendaryStickersAmount = legendaryStickersAmount;
		newOne.floydStickersAmount = floydStickersAmount;
		newOne.commonStickers = new Sticker[commonStickers.Length];
		for (int i = 0; i < newOne.commonStickers.Length; i++) {
			newOne.commonStickers[i] = commonStickers[i];
		}
		newOne.rareStickers = new Sticker[rareStickers.Length];
		for (int i = 0; i < newOne.rareStickers.Length; i++) {
			newOne.rareStickers[i] = rareStickers[i];
		}
		newOne.epicStickers = new Sticker[epicStickers.Length];
		for (int i = 0; i < newOne.epicStickers.Length; i++) {
			newOne.epicStickers[i] = epicStickers[i];
		}
		newOne.legendaryStickers = new Sticker[legendaryStickers.Length];
		for (int i = 0; i < newOne.legendaryStickers.Length; i++) {
			newOne.legendaryStickers[i] = legendaryStickers[i];
		}
		newOne.floydStickers = new Sticker[floydStickers.Length];
		for (int i = 0; i < newOne.floydStickers.Length; i++) {
			newOne.floydStickers[i] = floydStickers[i];
		}
		newOne.origin = origin;
		return newOne;
	}
	/// <summary>
	/// Types without a case, such as MEGATOMIC, BLOB or JUMBO, yield 0 XP.
	/// </summary>
	public virtual int GetXP() {
		int xp = 0;
		switch (packType) {
			case PackType.REGULAR:
				xp = XPManager.GetInstance().REGULAR_PACK;
				break;
			case PackType.MAGIC:
				xp = XPManager.GetInstance().MAGIC_PACK;
				break;
			case PackType.SPECIAL:
				xp = XPManager.GetInstance().SPECIAL_PACK;
				break;
			case PackType.ULTRA:
				xp = XPManager.GetInstance().ULTRA_PACK;
				break;
			case PackType.FREE:
				xp = XPManager.GetInstance().FREE_PACK;
				break;
			case PackType.FLOYD:
				xp = XPManager.GetInstance().FLOYD_PACK;
				break;
			case PackType.FRIEND:
				xp = XPManager.GetInstance().FRIEND_PACK;
				break;
		}
		return xp;
	}
}
