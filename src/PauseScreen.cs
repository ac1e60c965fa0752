/*
 * Pause screen lifecycle. Start pauses the start sign, disables player input, pauses recording,
 * stops time, sets the pause sound state and announces the pause. Destroy undoes these, returns
 * the object to the pool and announces the close, and OnDestroy clears the sound state. The home
 * button opens a confirmation dialog. Confirming stops the recording with a snapshot of the run,
 * resets the back key, restarts time and loads the Main scene.
 */
using TaldeDex;
using UnityEngine;

public class PauseScreen : MonoBehaviour
{
    private const string GO_BACK_TO_MENU_ID = "GO_BACK_TO_MENU";

    private const string PAUSE_GROUP = "pause";

    private const string TRUE = "true";

    private const string FALSE = "false";

    [SerializeField]
    private float restartDelay;

    private TimeScaleHandler timeScaleHandler;

    private EveryplayManager everyplayManager;

    private Services services;

    private PlayerInput playerInput;

    private string dialogText;

    private UIWidgetMaker widgetMaker;

    private void Start()
    {
        if (Singleton<GoSign>.GetInstance() != null)
        {
            Singleton<GoSign>.GetInstance().Pause();
        }
        // The input-controlled avatar must have a PlayerInput, and an EveryplayManager must be in
        // the scene, because both are used without null checks.
        playerInput = Avatar.GetInputControlledAvatar().GetComponent<PlayerInput>();
        playerInput.enabled = false;
        timeScaleHandler = Singleton<TimeScaleHandler>.GetInstance();
        services = Services.GetInstance();
        everyplayManager = Object.FindObjectOfType<EveryplayManager>();
        widgetMaker = Singleton<UIWidgetMaker>.GetInstance();
        everyplayManager.PauseRecording();
        timeScaleHandler.StopTime();
        // Localized once so every dialog reuses the same text.
        dialogText = services.GetI18NSupport().LocalizeString(GO_BACK_TO_MENU_ID);
        AkSoundEngine.SetState(PAUSE_GROUP, TRUE);
        EventDispatcher.OpenPause();
    }

    private void OnDestroy()
    {
        AkSoundEngine.SetState(PAUSE_GROUP, FALSE);
    }

    public void Destroy()
    {
        // Undoes Start. Removing the object any other way would leave time stopped and input
        // disabled, because OnDestroy resets only the sound state.
        timeScaleHandler.StartTime();
        everyplayManager.ResumeRecording();
        if (Singleton<GoSign>.GetInstance() != null)
        {
            Singleton<GoSign>.GetInstance().Unpause();
        }
        playerInput.enabled = true;
        Pool.Destroy(base.gameObject);
        EventDispatcher.ClosePause();
    }

    public void GoToHomeScreen()
    {
        EveryplayManager.Metadata metadata = new EveryplayManager.Metadata();
        metadata.level = Singleton<LevelInfo>.GetInstance().GetLevelNbr();
        // For example, 10 total avatars with lastAvatarSpawned 3 records 7.
        metadata.avatarNbr = Singleton<AvatarSpawner>.GetInstance().GetTotalAvatars() - AvatarSpawner.lastAvatarSpawned;
        metadata.remainingTime = Singleton<DeathTimer>.GetInstance().GetTimeLeft();
        metadata.bossLevel = Singleton<LevelInfo>.GetInstance().IsBossLevel();
        metadata.score = Singleton<ScoreBag>.GetInstance().Score;
        everyplayManager.RecordStop(metadata);
        services.ResetBackKeyAction();
        EventDispatcher.Restart();
        // Destroy is not called on this path, so time is restarted here before the scene loads.
        timeScaleHandler.StartTime();
        Loading.LoadScene("Main");
    }

    public void PressButton()
    {
        widgetMaker.MakeDialog(dialogText, DialogCallback, uiCameraTransform: false);
    }

    private void DialogCallback(DialogController.ExitState state, string inputString)
    {
        // Any exit state other than Ok leaves the game paused.
        if (state == DialogController.ExitState.Ok)
        {
            GoToHomeScreen();
        }
    }
}
