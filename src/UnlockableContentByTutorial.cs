using UnityEngine;

/// <summary>
/// Hides its content until the tutorial checkpoint named in the inspector is reached. An empty
/// checkpoint leaves the content always shown.
/// </summary>
public class UnlockableContentByTutorial : MonoBehaviour {

    // To deactivate and activate the content we change the transparency and the interactability of the object
    // by changing the flag of block ray casts.
    private CanvasGroup _cg;
    
    /// <summary>
    /// Created on first use, so Enable/DisableContent work even if Start has not run yet.
    /// </summary>
    private CanvasGroup cg {
        get { 
            if(_cg == null) {
                Initialize();
            }
            
            return _cg; 
        }
    }
    
    private void EnableContent() {
        if(enabledContent) {
            return;
        }

        enabledContent = true;
        cg.alpha = 1.0f;
        cg.blocksRaycasts = true;
    }

    private void DisableContent() {
        if(!enabledContent) {
            return;
        }

        enabledContent = false;
        cg.alpha = 0.0f;
        cg.blocksRaycasts = false;
    }
    
    [SerializeField] private string checkpoint = string.Empty;

    /// <summary>
    /// Starts true to match Initialize, which leaves the group fully visible and interactive.
    /// </summary>
    private bool enabledContent = true;

    private void Start() {
        // Only subscribes while the checkpoint is still pending. Content whose checkpoint was
        // already reached is never hidden.
        if(!string.IsNullOrEmpty(checkpoint) && !Singleton<TutorialManager>.GetInstance().WasItReachedCheckpoint(checkpoint)) {
            Singleton<TutorialManager>.GetInstance().onCheckpointReached += OnCheckpointReached;
            DisableContent();
        }
    }
   
    private void OnDestroy() {
        // The manager may already be gone during teardown. Unsubscribing when Start never
        // subscribed is harmless.
        if(Singleton<TutorialManager>.GetInstance() != null) {
            Singleton<TutorialManager>.GetInstance().onCheckpointReached -= OnCheckpointReached;
        }
    }

    private void OnCheckpointReached(string cp) {
        // Ignores which checkpoint fired and asks the manager again. Repeat calls are no-ops
        // through the enabledContent guard.
        if(!string.IsNullOrEmpty(checkpoint) && Singleton<TutorialManager>.GetInstance().WasItReachedCheckpoint(checkpoint)) {
            EnableContent();
        }
    }
    
    private void Initialize() {
        _cg = GetComponent<CanvasGroup>();
        if(_cg == null) {
            _cg = gameObject.AddComponent<CanvasGroup>();
        }

        _cg.alpha = 1.0f; // We set the alpha to 1 to leave it exactly as the designer designed it
        
        _cg.interactable = true; 
        _cg.blocksRaycasts = true;
    }
}
