/*
 * Opens the share game screen at the album situation once a sticker has been pasted while this
 * listener is alive, then reports the situation done and unregisters. It subscribes and registers
 * only when BranchReceiver exists at Start.
 */
using UnityEngine;

public class ViralPackShareListener : MonoBehaviour, ISituationListener
{
	private const int PRIORITY = 10;

	private bool stickerPasted = false;

	public int GetPriority()
	{
		return PRIORITY;
	}

	public void Run(SituationManager.Situations situation, System.Action<SituationManager.Situations, ISituationListener> callback)
	{
		if (stickerPasted)
		{
			Singleton<UIWidgetMaker>.GetInstance().MakeShareGameScreen(() => 
			{
					callback(situation, this);
					Singleton<SituationManager>.GetInstance().UnregisterListener(situation, this);
			});
		}
	}

	void Start()
	{
		if (BranchReceiver.GetInstance() != null)
		{
			EventDispatcher.onStickerPasted += OnStickerPasted;

			Singleton<SituationManager>.GetInstance().RegisterListener(SituationManager.Situations.Album, this);
		}
	}

	void OnDestroy()
	{
		EventDispatcher.onStickerPasted -= OnStickerPasted;
	}

	private void OnStickerPasted(Sticker sticker, bool first)
	{
		stickerPasted = true;
	}
}
