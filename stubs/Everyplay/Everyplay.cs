// Stands in for the Everyplay SDK (gameplay video recording and sharing service).
// Here it reports that it isn't supported: IsSupported, IsRecordingSupported and the face-cam
// checks answer false, the recording, face-cam and view calls do nothing, a permission request
// gets no answer, and the WasClosed and FaceCamRecordingPermission events are never raised.
using System.Collections.Generic;

public static class Everyplay
{
	public enum FaceCamPreviewOrigin
	{
		TopLeft = 0
	}

	public delegate void WasClosedDelegate();
	public delegate void FaceCamRecordingPermissionDelegate(bool granted);

#pragma warning disable CS0067 // never raised: nothing is shown or asked here
	public static event WasClosedDelegate WasClosed;
	public static event FaceCamRecordingPermissionDelegate FaceCamRecordingPermission;
#pragma warning restore CS0067

	public static bool IsSupported()
	{
		return false;
	}

	public static bool IsRecordingSupported()
	{
		return false;
	}

	public static void StartRecording()
	{
	}

	public static void StopRecording()
	{
	}

	public static void PauseRecording()
	{
	}

	public static void ResumeRecording()
	{
	}

	public static void SetMetadata(Dictionary<string, object> dict)
	{
	}

	public static void PlayLastRecording()
	{
	}

	public static void ShowSharingModal()
	{
	}

	public static void ShowWithPath(string path)
	{
	}

	public static bool FaceCamIsVideoRecordingSupported()
	{
		return false;
	}

	public static bool FaceCamIsRecordingPermissionGranted()
	{
		return false;
	}

	public static bool FaceCamIsSessionRunning()
	{
		return false;
	}

	public static void FaceCamRequestRecordingPermission()
	{
	}

	public static void FaceCamStartSession()
	{
	}

	public static void FaceCamStopSession()
	{
	}

	public static void FaceCamSetPreviewOrigin(FaceCamPreviewOrigin origin)
	{
	}

	public static void FaceCamSetPreviewPositionX(int x)
	{
	}

	public static void FaceCamSetPreviewPositionY(int y)
	{
	}

	public static void FaceCamSetPreviewSideWidth(int width)
	{
	}
}
