/*
 * Asset describing one sticker: its name, rarity type, album index, dependencies and glow display
 * values, all exposed through getters. Whether it is completed comes from StickerManager's pasted
 * state. Its XP is the XPManager point value for its type, and it contains only its own ID.
 */
using TaldeDex;
using UnityEngine;

[CreateAssetMenu]
public class Sticker : MetaSticker
{
	public Sticker[] dependencies;
	
	public StickerGroup group;
	
	public string[] killMobDependenciesID;

	//RefSize
	[SerializeField]
	private float refSize = 1f;

	//3D Glow
	[SerializeField]
	private float glowDisplacementX = 0f;
	[SerializeField]
	private float glowDisplacementY = 0f;
	[SerializeField]
	private float glowRotationZ = 0f;

	[SerializeField]
	private Sprite glowSprite = null;
	
	[SerializeField]
	private float glowScaleX = 10f;
	[SerializeField]
	private float glowScaleY = 10f;
	
	[SerializeField]
	private int albumIndex = -1;

	[GameDesignParam("STICKER", "", Help = "Sticker type.")]
	[SerializeField]
	private Type type = Type.COMMON;
	
	[SerializeField]
	private string stickerName = NOT_DEFINED;
	[SerializeField]
	private string hdStickerName = NOT_DEFINED;
	// directory for the hd png sheets (%% must be replaced with the resolution scale)
	private const string STICKERS_HD_FOLDER = "Tools/PackResources/%%x/Stickers/Assets";

	/// <summary>
	/// Each real type has its display text; length or any other value yields "TYPE NOT FOUND".
	/// </summary>
	public static string TypeToString(Type type)
	{
		switch (type) {
		case Type.COMMON:
			return "Common";
		case Type.RARE:
			return "Rare";
		case Type.EPIC:
			return "Epic";
		case Type.LEGENDARY:
			return "Legendary";
		case Type.FLOYD:
			return "Floyd";
		default:
			return "TYPE NOT FOUND";
		}       
	}

	public enum Type
	{
		COMMON,
		RARE,
		EPIC,
		LEGENDARY,
		FLOYD,
		/// <summary>
		/// A count marker equal to the number of real types (five), not a type a sticker should
		/// use.
		/// </summary>
		length,
	}

	// ######################################
	// ################# API ################
	// ######################################
	
	public void SetName(string name)
	{
		stickerName = name;
	}
	
	public string GetName()
	{
		return stickerName;
	}
	
	public void SetStickerType(Type newType)
	{
		type = newType;
	}
	
	public Type GetStickerType()
	{
		return type;
	}
	
	public string GetHdStickerName()
	{
		return hdStickerName;
	}
	
	public int GetAlbumIndex()
	{
		return albumIndex;
	}

	public float GetRefSize()
	{
		return refSize;
	}

	// ######################################
	// ############## METASTICKER ###########
	// ######################################

	public override bool IsCompleted()
	{
		return Singleton<StickerManager>.GetInstance().IsPasted(this);
	}

	public override int GetGainXP()
	{
		// Any type without a case, such as length, gives 0 XP.
		switch (GetStickerType()) {
		case Type.COMMON:
				return Singleton<XPManager>.GetInstance().COMMON_POINTS;
		case Type.RARE:
				return Singleton<XPManager>.GetInstance().RARE_POINTS;
		case Type.EPIC:
				return Singleton<XPManager>.GetInstance().EPIC_POINTS;
		case Type.LEGENDARY:
				return Singleton<XPManager>.GetInstance().LEGENDARY_POINTS;
		case Type.FLOYD:
				return Singleton<XPManager>.GetInstance().FLOYD_POINTS;
		default:
			return 0;
		}       
	}

	public override bool Contain(string stickerId)
	{
		// An exact string match, so a single sticker contains only its own ID.
		return ID == stickerId;
	}
	
	public string GetHdStickerPath()
	{
		// The path is just a slash before the ID: an ID of S12 gives /S12.
		return "/" + GetID();
	}

	//GLOW
	public float GetGlowScaleX()
	{
		return glowScaleX;
	}
	public float GetGlowScaleY()
	{
		return glowScaleY;
	}

	public float GetGlowRotationZ()
	{
		return glowRotationZ;
	}

	public Sprite GetGlowSprite()
	{
		return glowSprite;
	}

	public float GetGlowDisplacementX()
	{
		return glowDisplacementX;
	}

	public float GetGlowDisplacementY()
	{
		return glowDisplacementY;
	}
}
