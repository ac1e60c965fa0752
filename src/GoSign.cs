/*
 * Shows the level start sign with the zone label, the zone number, the world label and the count
 * of avatars spawned. PlayGo takes one of two paths: on the first spawn in a tutorial level it
 * freezes time and plays the tutorial sign, and otherwise it plays the normal Go animations.
 * ShowGoSign(true) restarts time and restores the camera scaled-time setting saved by the tutorial
 * path.
 */
using UnityEngine;
using UnityEngine.UI;


public class GoSign : Singleton<GoSign>
{
    [SerializeField]
    private Text zoneText;
    [SerializeField]
    private Text zoneLabel;
    [SerializeField]
    private Text timesText;
    [SerializeField]
    private Animator levelStartAnimator;
    [SerializeField]
    private Animator arrowAnimator;
    [SerializeField]
    private Animator tutorialAnimator;
    [SerializeField]
    private Text timeLabel;
    [SerializeField]
    private CanvasGroup timeButtonCG;
    [SerializeField]
    private Text fakeTimeLabel;
    [SerializeField]
    private WorldLabel worldLabel;

    private CanvasGroup canvasGroup;

    /// <summary>
    /// The camera scaled-time setting, saved before the tutorial sign switches it off.
    /// </summary>
    private bool cameraMngUseScaledTime;

    //static animator hashes
    private static int goHash = Animator.StringToHash("Go");
    private static int startZoneStateHash = Animator.StringToHash("Start");

    private const string NUMBERS_FORMAT = "0";

    public void PlayGo()
    {
        int timesPlayed = AvatarSpawner.lastAvatarSpawned;
        bool showTutorial = Singleton<LevelInfo>.GetInstance().InTutorial() && timesPlayed == 1;
        bool isBossZone = Singleton<LevelInfo>.GetInstance().IsBossLevel();

        zoneLabel.text = Singleton<LevelInfo>.GetInstance().GetLevelLabelName();
        zoneText.text = Singleton<LevelInfo>.GetInstance().GetLevelLabelNumber();
        worldLabel.ConfigureWorldLabel(Singleton<LevelInfo>.GetInstance().GetLevelType(), isBossZone, Singleton<LevelInfo>.GetInstance().InTutorial());

        // Pause and Unpause use this group, so they depend on PlayGo having run first.
        canvasGroup = GetComponentInChildren<CanvasGroup>();
        timesText.text = timesPlayed.ToString(NUMBERS_FORMAT);

        if (showTutorial)
            ShowTutorialSign();
        else
            ShowGoSign();
    }

    private void ShowTutorialSign()
    {
        Singleton<TimeScaleHandler>.GetInstance().StopTime();
        cameraMngUseScaledTime = Singleton<CameraManager>.GetInstance().GetUseScaledTime();
        // The camera runs on unscaled time while the time scale is stopped.
        Singleton<CameraManager>.GetInstance().SetUseScaledTime(false);

        timeLabel.enabled = false;
        timeButtonCG.alpha = 0.0f;

        // The real timer is hidden, and this label shows the level's full time in its place.
        fakeTimeLabel.text = Singleton<LevelInfo>.GetInstance().GetLevelTime().ToString();
        tutorialAnimator.SetTrigger(goHash);
    }

    public void ShowGoSign(bool startTime = false)
    {
        timeLabel.enabled = true;
        timeButtonCG.alpha = 1.0f;

        if (startTime)
        {
            Singleton<TimeScaleHandler>.GetInstance().StartTime();
            Singleton<CameraManager>.GetInstance().SetUseScaledTime(cameraMngUseScaledTime);
        }

        levelStartAnimator.SetTrigger(goHash);
        arrowAnimator.SetTrigger(goHash);
    }

    public void Pause()
    {
        canvasGroup.alpha = 0.0f;
    }

    public void Unpause()
    {
        canvasGroup.alpha = 1.0f;
    }

    public bool PlayingStartZone()
    {
        // Compares the current state on animator layer 0 by short name, so this is true only while
        // the Start state plays.
        return levelStartAnimator.GetCurrentAnimatorStateInfo(0).shortNameHash == startZoneStateHash;
    }
}
