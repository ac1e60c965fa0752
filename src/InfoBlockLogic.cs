/*
 * Hides the listed canvas groups while the pause menu is open and restores them when it closes.
 */
using UnityEngine;

public class InfoBlockLogic : MonoBehaviour
{
	[SerializeField]
	private CanvasGroup[] groupsToDisable;
	private float[] groupsOriginalAlphas;

	void Start()
	{
		groupsOriginalAlphas = new float[groupsToDisable.Length];
		EventDispatcher.onOpenPause += OpenPause;
		EventDispatcher.onClosePause += ClosePause;
	}

	void OnDestroy()
	{
		EventDispatcher.onOpenPause -= OpenPause;
		EventDispatcher.onClosePause -= ClosePause;
	}

	private void OpenPause()
	{
		for (int i = 0; i < groupsToDisable.Length; i++)
		{
			// Alphas are captured at each open, so closing restores whatever values the groups
			// had, not a fixed 1.
			groupsOriginalAlphas[i] = groupsToDisable[i].alpha;
		}
		SetVisibility(false);
	}

	private void ClosePause()
	{
		SetVisibility(true);
	}

	private void SetVisibility(bool visible)
	{
		for (int i = 0; i < groupsToDisable.Length; i++)
		{
			groupsToDisable[i].alpha = (visible) ? groupsOriginalAlphas[i] : 0;
		}
	}
}
