/*
 * Base asset shared by single stickers and sticker groups. It holds a string ID, which stays
 * NOT_DEFINED until set, and leaves completion, XP gain and ID containment to each subclass.
 */
using UnityEngine;

/// <summary>
/// Meta-Sticker: abstraction to generalize Stickers and StickersGroups
/// </summary>
[CreateAssetMenu]
public abstract class MetaSticker : ScriptableObject
{
	public const string NOT_DEFINED = "NOT_DEFINED";

	[SerializeField]
	protected string ID = NOT_DEFINED;

	// ######################################
	// ################# API ################
	// ######################################

	public void SetID(string newID)
	{
		ID = newID;
	}
	
	public string GetID()
	{
		return ID;
	}

	public abstract bool IsCompleted();

	public abstract int GetGainXP();

	public abstract bool Contain(string stickerId);
}
