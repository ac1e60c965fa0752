/*
 * Holds one daily reward asset's amounts of coins, gems and experience, its id, and an optional
 * sticker pack built on request.
 */
using UnityEngine;

[CreateAssetMenu]
public class DailyGiftReward : ScriptableObject {

	[SerializeField]
	private bool givePack;

	[SerializeField]
	private StickerPack.PackType packType;

	[SerializeField]
	private FixedStickerPackSO overridePack;

	[SerializeField]
	private int coins;

	[SerializeField]
	private int gems;

	[SerializeField]
	private int exp;

	[SerializeField]
	private string reward_id;

	public StickerPack GetPack() {
		// With givePack off, no pack is returned even when overridePack is set.
		if (!givePack) {
			return null;
		}

		if (overridePack != null) {
			// populate the pack
			StickerPack pack = overridePack.Populate("daily", 0).Clone();
			// An override pack is tagged BLOB whatever packType says.
			pack.packType = StickerPack.PackType.BLOB;
			return pack;
		}

		return Singleton<StickerManager>.GetInstance().GetStickerPack(packType, "dailyreward", 0);
	}

	public int GetCoins() {
		return coins;
	}

	public int GetGems() {
		return gems;
	}

	public int GetExp() {
		return exp;
	}

	public string GetRewardId() {
		return reward_id;
	}
}
