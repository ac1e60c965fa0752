/*
 * Gives one progress step for each sticker pack created whose type matches the one passed to the
 * constructor; other types are ignored.
 */
using UnityEngine;

using TaldeDex;
using TaldeDex.Internal;

public class MOC_CreateStickerPack : MissionObjectiveChecker {

	private StickerPack.PackType packType;

	public MOC_CreateStickerPack(StickerPack.PackType type)
	{
		packType = type;
	}

	public override void Ini(Mission mission) {
		EventDispatcher.onCreatedStickerPack += OnCreatedStickerPack;
	}

	public override void End() {
		EventDispatcher.onCreatedStickerPack -= OnCreatedStickerPack;
	}

	public override void Update() { }

	private void OnCreatedStickerPack(StickerPack.PackType type)
	{
		if (type == packType)
		{
			onProgressIncrement();
		}
	}

}
