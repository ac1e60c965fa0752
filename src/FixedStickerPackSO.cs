using TaldeDex;
using UnityEngine;

/// <summary>
/// To create data packs so that we can have in the game
/// </summary>
[CreateAssetMenu]
public class FixedStickerPackSO : ScriptableObject
{
	/// <summary>
	/// Runs once per type, before first use, so remotely tuned static game design params are
	/// applied before any pack is built.
	/// </summary>
	static FixedStickerPackSO()
	{
		TaldeDex.RemoteGameDesign.ProcessStaticParams(typeof(FixedStickerPackSO));
	}

	[GameDesignParam("FIXEDPACKS", "", Help = "Type of the pack.")]
	public StickerPack.PackType type;
	
	/// <summary>
	/// Copied as is into each pack built here; -1 is the default when no override is set in the
	/// asset.
	/// </summary>
	[GameDesignParam("FIXEDPACKS", "", Help = "Override the XP given by its type with this value.")]
	[SerializeField]
	private int overrideXP = -1;
	
	public Sticker[] stickers;

	public Sticker[] commonStickers {
		get;
		protected set;
	}

	/// <summary>
	/// Specifies the number of stickers that contains the prebuild pack
	/// </summary>
	/// <param name="qtyNewStickers">Qty new stickers.</param>
	/// <param name="origin">Origin.</param>
	public StickerPack Populate(string origin, int qtyNewStickers = 0)
	{
		// Uses every sticker in the asset, so the pack's size always follows the stickers array.
		int stickersQty = this.stickers.Length;

		return Populate(stickersQty, origin, 0, 0, qtyNewStickers);
	}

	/// <summary>
	/// Builds a fresh FixedStickerPack from this asset's data; the asset itself is not modified.
	/// </summary>
	public StickerPack Populate(int stickersAmount, string origin, int gems = 0, int coins = 0, int qtyNewStickers = 0)
	{
		FixedStickerPack pack = new FixedStickerPack();
		pack.packType = this.type;

		//Override the num of coins, so that is a new pack we give more coins
		if (coins > 0) {
			pack.coins = coins;
		}

		//Override the num of gems, so that is a new pack we give more gems
		if (gems > 0) {
			pack.gems = gems;
		}
		
		pack.overrideXP = this.overrideXP;
		
		// Arrays are reference types, so the pack shares this asset's array rather than a copy.
		pack.stickers = this.stickers;

		//Process the pack
		pack.Populate(origin, qtyNewStickers);

		return pack;
	}
}
