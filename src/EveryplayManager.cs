/*
 * Wraps the Everyplay plugin for gameplay video recording with an optional front-camera overlay.
 * On HD quality the component subscribes to the rewind-start, end-ball and restart events, each of
 * which cancels the recording. Start, stop, pause and resume also switch the thumbnail pool's
 * random shots on or off. Start must run before the static record methods, since they use the pool
 * it finds. Update restarts a running face-cam session one frame after the device turns to a
 * portrait orientation.
 */
using UnityEngine;
using System.Collections.Generic;

public class EveryplayManager : Singleton<EveryplayManager>
{
	public struct Metadata
	{
		public int level;
		public int avatarNbr;
		public int score;
		public int remainingTime;
		public bool bossLevel;

		public int accuracyPercentage;

		public int zoneNumber;
		public int fixedLevelNumber;
		public int bossNumber;

		public bool tutorialLevel;
	}

	const float FACECAMSCREEN_PERCENT = 0.22f;
	public static bool ableToRecord = false;

	public Everyplay.FaceCamPreviewOrigin faceCamOrigin;
	public Vector2 faceCamPosition;

	static EveryplayThumbnailPool pool;
	static bool recordingSupported = false;

	private DeviceOrientation lastOrientation;
	private bool orientationChanged = false;
	private bool turnOnCam = false;

    #region Unity

    protected override void Awake()
    {
        base.Awake();

        if(QualitySelector.IsHD())
		{
            // onStartRewind is a HashedAction, whose operator takes a Callback, so the method is
            // wrapped here. Removing it in OnDestroy with a new wrapper works because delegates
            // for the same static method are equal.
            EventDispatcher.onStartRewind += new EventDispatcher.Callback(RecordCancel);
            EventDispatcher.onEndBallKilled += RecordCancel;
            EventDispatcher.onRestart += RecordCancel;
		}
    }

	void Start()
	{
		pool = FindObjectOfType<EveryplayThumbnailPool>();
		pool.takeRandomShots = false;
		// Random thumbnail shots are enabled later only when this is true, and it is false
		// whenever quality is not HD.
		recordingSupported = Everyplay.IsRecordingSupported() && QualitySelector.IsHD();

		Everyplay.FaceCamSetPreviewOrigin(faceCamOrigin);
		Everyplay.FaceCamSetPreviewPositionX((int)faceCamPosition.x);
		Everyplay.FaceCamSetPreviewPositionY((int)faceCamPosition.y);

		if(PersistentSettings.GetSelfieMode())
		{
			// The handler unsubscribes itself after the first answer, so later permission events
			// are not handled here.
			Everyplay.FaceCamRecordingPermission += CheckForRecordingPermission;
			Everyplay.FaceCamRequestRecordingPermission ();
		}
		lastOrientation = Input.deviceOrientation;
	}

    void CheckForRecordingPermission(bool granted)
	{
		if(granted && QualitySelector.IsHD())
		{
			FacecamStart();
		}
        Everyplay.FaceCamRecordingPermission -= CheckForRecordingPermission;
    }

	protected override void OnDestroy()
	{
		// Same check as Awake, so the unsubscriptions match the subscriptions as long as the
		// quality setting has not changed.
		if(QualitySelector.IsHD())
		{
            EventDispatcher.onStartRewind -= new EventDispatcher.Callback(RecordCancel);
            EventDispatcher.onEndBallKilled -= RecordCancel;
            EventDispatcher.onRestart -= RecordCancel;
		}
		base.OnDestroy();
	}
    #endregion
    #region Methods

    public static void RecordStart()
    {
        TaldeDex.Log.d("=======> EVERYPLAY start");

        pool.takeRandomShots = recordingSupported;
        Everyplay.StartRecording();
    }

	public static void RecordCancel()
    {
        TaldeDex.Log.d("=======> EVERYPLAY cancel");
        pool.takeRandomShots = false;
        Everyplay.StopRecording();
    }

    public void RecordStop(Metadata metadata)
    {
        // Only five metadata fields are sent, under the keys shown; the rest of the struct is not
        // used here.
        Everyplay.SetMetadata(new Dictionary<string,object>() { {"zone", metadata.level}, {"time", metadata.avatarNbr}, {"score", metadata.score}, {"timer", metadata.remainingTime}, {"boss", metadata.bossLevel} });

        TaldeDex.Log.d("=======> EVERYPLAY stop");
        pool.takeRandomShots = false;
        Everyplay.StopRecording();
    }

	public void OpenEveryPlay()
	{
        EventDispatcher.EveryPlayUsed();
		Everyplay.ShowWithPath ("/feed/game");
	}

	public void PauseRecording()
	{
        TaldeDex.Log.d("=======> EVERYPLAY pause");

		pool.takeRandomShots = false;
		Everyplay.PauseRecording();
	}

	public void ResumeRecording()
	{
        TaldeDex.Log.d("=======> EVERYPLAY resume");
		pool.takeRandomShots = recordingSupported;
		Everyplay.ResumeRecording();
	}

	public static void FacecamStart()
	{
		if(PersistentSettings.GetSelfieMode()
			&& Everyplay.FaceCamIsVideoRecordingSupported()
			&& Everyplay.FaceCamIsRecordingPermissionGranted())
		{
			Everyplay.FaceCamStartSession();
			// The preview side is 22% of the screen width, truncated: on a 1080-pixel-wide screen,
			// 1080 × 0.22 = 237.6, so 237.
			Everyplay.FaceCamSetPreviewSideWidth((int)(Screen.width * FACECAMSCREEN_PERCENT));
		}
	}

	public static void FacecamStop()
	{
		if(Everyplay.FaceCamIsVideoRecordingSupported()
			&& Everyplay.FaceCamIsRecordingPermissionGranted())
		{
			Everyplay.FaceCamStopSession();
		}
	}

	void Update()
	{
		if(turnOnCam)
		{
			FacecamStart();
			turnOnCam = false;
		}

		// lastOrientation moves only to portrait orientations, so turning to landscape or flat
		// leaves it unchanged. A running session is stopped once when the device reaches portrait.
		if (Input.deviceOrientation != lastOrientation)
		{
			if (Input.deviceOrientation == DeviceOrientation.Portrait || Input.deviceOrientation == DeviceOrientation.PortraitUpsideDown )
			{
				if (Everyplay.FaceCamIsSessionRunning())
				{
					FacecamStop ();
 					// Restarting is deferred to the next Update instead of happening right after
 					// the stop.
 					turnOnCam = true;
				}
				lastOrientation = Input.deviceOrientation;
			}
		}
	}
    #endregion
}
