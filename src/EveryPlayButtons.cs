/*
 * Buttons for the recorded replay: sharing opens the sharing modal, while playing fires a tutorial
 * trigger and, where supported, suspends the sound engine until the replay viewer closes.
 */
using UnityEngine;
public class EveryPlayButtons : MonoBehaviour
{
	private int shareReplayPressed = Animator.StringToHash("ShareReplayPressed");

	public void ShareReplay()
	{
		Everyplay.ShowSharingModal();
	}

	public void PlayReplay()
	{
		Singleton<TutorialManager>.GetInstance().SetTrigger(shareReplayPressed);
		if (Everyplay.IsSupported())
		{
			AkSoundEngine.Suspend();
			// Subscribed before playback so HandleWasClosed can wake the sound engine and then
			// unsubscribe itself.
			Everyplay.WasClosed += HandleWasClosed;
			Everyplay.PlayLastRecording();
		}
	}

	private void HandleWasClosed()
	{
		AkSoundEngine.WakeupFromSuspend();
		Everyplay.WasClosed -= HandleWasClosed;
	}

	private void OnDestroy()
	{
		Everyplay.WasClosed -= HandleWasClosed;
	}
}
