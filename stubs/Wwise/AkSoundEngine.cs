// Stands in for the Wwise sound engine's AkSoundEngine (Audiokinetic's Unity integration).
// There is no audio device here: every call is accepted and answers as Wwise does on success
// (PostEvent hands out a new playing ID, the others AK_Success); nothing is played. The device
// keeps the state each state group was last set to (States).
public static class AkSoundEngine
{
	static uint lastPlayingId = 0;

	public static readonly System.Collections.Generic.Dictionary<string, string> States = new System.Collections.Generic.Dictionary<string, string>();

	public static uint PostEvent(string in_pszEventName, UnityEngine.GameObject in_gameObjectID)
	{
		lastPlayingId++;
		return lastPlayingId;
	}

	public static AKRESULT SetState(string in_pszStateGroup, string in_pszState)
	{
		States[in_pszStateGroup] = in_pszState;
		return AKRESULT.AK_Success;
	}

	public static AKRESULT SetSwitch(string in_pszSwitchGroup, string in_pszSwitchState, UnityEngine.GameObject in_gameObjectID)
	{
		return AKRESULT.AK_Success;
	}

	public static AKRESULT SetRTPCValue(string in_pszRtpcName, float in_value)
	{
		return AKRESULT.AK_Success;
	}

	public static AKRESULT Suspend()
	{
		return AKRESULT.AK_Success;
	}

	public static AKRESULT Suspend(bool in_bRenderAnyway)
	{
		return AKRESULT.AK_Success;
	}

	public static AKRESULT WakeupFromSuspend()
	{
		return AKRESULT.AK_Success;
	}
}
