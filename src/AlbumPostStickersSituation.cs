/*
 * Reports the Album situation to the SituationManager after the player has pasted stickers and the
 * pasting has finished. The album's paste events set the flags. OnUpdate is driven each frame by
 * the manager and runs a chain of checks: the album scene is active, no scene transition screen
 * exists, and the tutorial is closed. When all of them pass it reports once, but a new paste
 * clears completed, so another report can follow each paste session.
 */
using UnityEngine.SceneManagement;

public class AlbumPostStickersSituation : SituationDetector
{
    // Flags
    private bool completed;
    private bool pasting;
    private bool anyStickerPasted;

    // Init
    public AlbumPostStickersSituation(SituationManager situationManager)
        : base(situationManager)
    {
        situation = SituationManager.Situations.Album;
    }

    // Event reaction
    public override void OnAwake()
    {
        Album.onStartPasteSticker += onStartPasteSticker;
        Album.onFinishPasteStickers += onFinishPasteStickers;
    }
    private void onStartPasteSticker()
    {
        pasting = true;
        // A fresh paste re-arms the detector even if it has already reported.
        completed = false;
        anyStickerPasted = true;
    }
    private void onFinishPasteStickers()
    {
        pasting = false;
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
        if (!anyStickerPasted)
            return;
        if (pasting)
            return;
        if (!CheckForScene())
            return;
        if (!CheckForSceneTransition())
            return;
        if (!CheckForTutorial())
            return;

        completed = true;
        situationManager.ReachedSituation(situation);
    }

    // Custom update components
    private bool CheckForScene()
    {
        return SceneManager.GetActiveScene().name == "album";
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
    private bool CheckForSceneTransition()
    {
        // True when the post-transition screen object is absent or already destroyed; the
        // Equals(null) test also covers a destroyed Unity object.
        var exit = PostSceneTransitionScreenHandler.PostStransitionScreenGO == null || PostSceneTransitionScreenHandler.PostStransitionScreenGO.Equals(null);
        var enter = PreSceneTransitionScreen.PreTransitionScreenGO == null || PreSceneTransitionScreen.PreTransitionScreenGO.Equals(null);
        return exit && enter;
    }

    // Manage the destruction
    public override void OnDestroy()
    {
        // Unsubscribes from the static album events so this detector stops reacting once its
        // manager is destroyed.
        Album.onStartPasteSticker -= onStartPasteSticker;
        Album.onFinishPasteStickers -= onFinishPasteStickers;
    }
}
