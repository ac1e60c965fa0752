/*
 * Reports the Album situation once, when the album scene is shown before any sticker has been
 * pasted and no stickers are pending. Each frame the manager calls OnUpdate, which checks the
 * active scene, any cloud conflict being resolved, scene transition screens and the tutorial. Once
 * these pass, it marks itself completed whether or not it reports. If stickers are still waiting
 * to be processed at that moment, the situation is skipped for good. A paste before that point
 * also blocks the report.
 */
using UnityEngine.SceneManagement;

public class AlbumStartSituation : SituationDetector
{
    // Flags
    private bool completed;
    private bool anyStickerPasted;

    // Init
    public AlbumStartSituation(SituationManager situationManager)
        : base(situationManager)
    {
        situation = SituationManager.Situations.Album;
    }

    // Event reaction
    public override void OnAwake()
    {
        Album.onStartPasteSticker += onStartPasteSticker;
    }
    private void onStartPasteSticker()
    {
        anyStickerPasted = true;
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
        if (anyStickerPasted)
            return;
        if (!CheckForScene())
            return;
        if (!CheckForCloudConflict())
            return;
        if (!CheckForSceneTransition())
            return;
        if (!CheckForTutorial())
            return;

        // Set before the sticker test, so a single successful pass decides the outcome
        // permanently.
        completed = true;
        if (CheckForStickers())
        {
            situationManager.ReachedSituation(situation);
        }
    }

    // Custom update components
    private bool CheckForScene()
    {
        return SceneManager.GetActiveScene().name == "album";
    }
    private bool CheckForCloudConflict()
    {
        return !ResolveConflictScreen.ResolvingConflict;
    }
    private bool CheckForSceneTransition()
    {
        var exit = PostSceneTransitionScreenHandler.PostStransitionScreenGO == null || PostSceneTransitionScreenHandler.PostStransitionScreenGO.Equals(null);
        var enter = PreSceneTransitionScreen.PreTransitionScreenGO == null || PreSceneTransitionScreen.PreTransitionScreenGO.Equals(null);
        return exit && enter;
    }
    private bool CheckForTutorial()
    {
        return !Singleton<TutorialScreen>.GetInstance().IsOpened();
    }
    private bool CheckForStickers()
    {
        var stickers = Singleton<StickerManager>.GetInstance().GetAllStickersToProcess().Length;
        return stickers == 0;
    }

    // Manage the destruction
    public override void OnDestroy()
    {
        Album.onStartPasteSticker -= onStartPasteSticker;
    }
}
