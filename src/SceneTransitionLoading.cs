/*
 * Loading screen that holds transition timing constants and sends the loading transition music
 * event when it is destroyed.
 */
using UnityEngine;
public class SceneTransitionLoading : MonoBehaviour
{
	public static float ENTER_TIME = 1f;

	public static float DURATION_TIME = 2.5f;

	private const string LOADING_MUSIC = "music_loading";

	private const string LOADING_TRANSITION_EVENT = "loading_transition";

	private void Start()
	{
	}

	private void OnDestroy()
	{
		WwiseEventManager.SendMusicEvent(LOADING_TRANSITION_EVENT);
	}
}
