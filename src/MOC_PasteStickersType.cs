using UnityEngine;

using TaldeDex;
using TaldeDex.Internal;

/// <summary>
/// One progress step per sticker of the given type pasted in the album, repeated ones included.
/// </summary>
public class MOC_PasteStickersType : MissionObjectiveChecker {

	private Sticker.Type stickerType;

	public MOC_PasteStickersType(Sticker.Type type)
	{
		stickerType = type;
	}

	public override void Ini(Mission mission) {
		EventDispatcher.onStickerPasted += onStickerPasted;
	}

	public override void End() {
		EventDispatcher.onStickerPasted -= onStickerPasted;
	}

	public override void Update() { }

	private void onStickerPasted(Sticker sticker, bool firstTime)
	{
		if (onProgressIncrement != null && sticker.GetStickerType() == stickerType)
		{
			onProgressIncrement();
		}
	}
}
