/*
 * A named set of stickers that is completed when every non-null member is pasted, so an empty or
 * all-null set counts as complete. It grants a fixed completedXP.
 */
using TaldeDex;
using UnityEngine;

[CreateAssetMenu]
public class StickerGroup : MetaSticker
{
	public Sticker[] stickers;

	[GameDesignParam("XP", "", Help = "Points of XP given when the group is completed.")]
	public int completedXP = 0;

	public bool isBoss = false;

	public string groupTitleText = string.Empty;
	public string completedGroupText = string.Empty;
	
	public override bool IsCompleted()
	{
		for (int i = 0; i < stickers.Length; ++i) {
			if (stickers[i] != null && stickers[i].IsCompleted() == false) {
				return false;
			}
		}
		
		return true;
	}
	
	public override int GetGainXP()
	{
		return this.completedXP;
	}
	
	public override bool Contain(string stickerId)
	{
		// The group's own ID matches first; otherwise each non-null member is asked in turn.
		if (stickerId == ID)
			return true;
		
		if (stickers != null)
		{
			for (int i = 0; i < stickers.Length; ++i) {
				if (stickers[i] != null && stickers[i].Contain(stickerId))
					return true;
			}
		}
		
		return false;
	}
}
