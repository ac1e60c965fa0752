/*
 * Mission asset whose checker tracks the pasting of stickers of the configured stickerType.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "PasteStickersTypeMission", menuName = "Mission/PasteStickersTypeMission")]
public class PasteStickersTypeMission : ScriptableMission
{
	[Space, SerializeField] Sticker.Type stickerType;


	public override MissionObjectiveChecker CreateChecker()
	{
		return new MOC_PasteStickersType(stickerType);
	}
};
