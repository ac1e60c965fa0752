/*
 * Reports the MainMenu situation once, when the main menu is idle. Each frame the manager calls
 * OnUpdate, which requires several conditions: the Main scene is active, no cloud conflict is
 * being resolved, no avatar has been selected since OnAwake, and no scene transition screen
 * exists. The intro animation must also be finished and the tutorial closed. Once all of them
 * hold, it marks itself completed and reports to the SituationManager.
 */
using UnityEngine.SceneManagement;

public class MainMenuSituation : SituationDetector
{
    // Flags
    private bool playing;
    private bool completed;

    // Init
    public MainMenuSituation(SituationManager situationManager)
        : base(situationManager)
    {
        situation = SituationManager.Situations.MainMenu;
    }

    // Event reaction
    public override void OnAwake()
    {
        // Cleared when the manager wakes; the avatar selection event then sets it and nothing here
        // clears it again.
        playing = false;
        EventDispatcher.onAvatarSelected += onAvatarSelected;
    }
    private void onAvatarSelected()
    {
        playing = true;
    }

    // Update
    public override void OnUpdate()
    {
        CheckAllConditions();
    }
    private void CheckAllConditions()
    {
        if (completed)
            return;
        if (!CheckForScene())
            return;
        if (!CheckForCloudConflict())
            return;
        if (playing)
            return;
        if (!CheckForSceneTransition())
            return;
        if (!CheckForIntroAnimation())
            return;
        if (!CheckForTutorial())
            return;

        completed = true;
        situationManager.ReachedSituation(situation);
    }

    // Custom update components
    private bool CheckForScene()
    {
        return SceneManager.GetActiveScene().name == "Main";
    }
    private bool CheckForCloudConflict()
    {
        return !ResolveConflictScreen.ResolvingConflict;
    }
    private bool CheckForIntroAnimation()
    {
        // With no IntroBackground instance, the intro counts as finished.
        if (Singleton<IntroBackground>.GetInstance() != null)
        {
            return Singleton<IntroBackground>.GetInstance().IntroAnimationCompleted();
        }
        return true;
    }
    private bool CheckForTutorial()
    {
        return !Singleton<TutorialScreen>.GetInstance().IsOpened();
    }
    private bool CheckForSceneTransition()
    {
        var exit = PostSceneTransitionScreenHandler.PostStransitionScreenGO == null || PostSceneTransitionScreenHandler.PostStransitionScreenGO.Equals(null);
        var enter = PreSceneTransitionScreen.PreTransitionScreenGO == null || PreSceneTransitionScreen.PreTransitionScreenGO.Equals(null);
        return exit && enter;
    }

    // Manage the destruction
    public override void OnDestroy()
    {
        EventDispatcher.onAvatarSelected -= onAvatarSelected;
    }
}
