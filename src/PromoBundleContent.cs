/*
 * Data asset listing what a promotion bundle grants: extra fixed sticker packs, coins, gems, pack
 * counts by kind, and TNT, jumbo and collector amounts. Every amount defaults to -1.
 */
using UnityEngine;
using TaldeDex;

[CreateAssetMenu(fileName = "PromoBundleContent", menuName = "Promotion/PromoBundleContent")]
public class PromoBundleContent : ScriptableObject
{
	[Space]
	public FixedStickerPackSO[] additionalPacks;

	[GameDesignParam("STORE","", Help = "")]
	public int coins = -1;
	[GameDesignParam("STORE","", Help = "")]
	public int gems = -1;

	[Space]
	[GameDesignParam("STORE","", Help = "")]
	public int floydPacksAmount = -1;
	[GameDesignParam("STORE","", Help = "")]
	public int regularPacksAmount = -1;
	[GameDesignParam("STORE","", Help = "")]
	public int specialPacksAmount = -1;
	[GameDesignParam("STORE","", Help = "")]
	public int magicPacksAmount = -1;
	[GameDesignParam("STORE","", Help = "")]
	public int ultraPacksAmount = -1;

	[Space]
	[GameDesignParam("STORE","", Help = "")]
	public int tntAmount = -1;
	[GameDesignParam("STORE","", Help = "")]
	public int jumboAmount = -1;
	[GameDesignParam("STORE","", Help = "")]
	public int collectorPackAmount = -1;
}
