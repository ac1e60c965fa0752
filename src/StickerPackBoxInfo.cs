/// <summary>
/// What a pack box holds, filled by StickerManager.GetBoxDescriptionInfo for the shop's
/// description of it.
/// </summary>
public class StickerPackBoxInfo
{
	public int coins;
	public int totalStickers;
	public int rareStickersAtLeast;
	public int epicStickersAtLeast;
	public int regularPacksAmount;
	public int specialPacksAmount;
	public int magicPacksAmount;
	public int ultraPacksAmount;
}
