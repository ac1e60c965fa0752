/*
 * Decides when to show the rate-this-app dialog in the album situation. It counts game sessions in
 * a persisted memento, notes whether a sticker was pasted this run, and stores the next allowed
 * request time. When the SituationManager runs it, the dialog appears only if every condition
 * holds; otherwise control passes straight back through the callback.
 */
using System;
using TaldeDex;
using UnityEngine;

public class ReviewRequester : Singleton<ReviewRequester>, ISituationListener {
	
	private bool stickerPasted = false, shownInThisRun = false;
	/// <summary>
	/// Static, so the session count rises at most once per process, even when both the
	/// avatar-selection and album events fire.
	/// </summary>
	private static bool increasedSession = false;
	private const int SAVE_VERSION = 1;
	public const string SAVE_KEY = "REVIEWREQUEST";
	
	// avoid adding more save properties breaking the format per version.
	[System.Serializable]
	public class Memento {
		public int gameSession = 0;
		public long nextRequest = 0L;
	}
	
	[GameDesignParam("GAME","", Help="Review request cooldown")]
	[SerializeField]
	private int secondsCooldown = 1 * 7 * 24 * 3600; // 1 week
	
	private Memento _memento;

	/// <summary>
	/// Loads lazily on first access, giving either the stored memento or a fresh one registered
	/// with storage under the current version.
	/// </summary>
	private Memento memento {
		get {
			if(_memento == null) {
				LoadMementoFromStorage();
			}
			return _memento;
		}
	}
	
	private void LoadMementoFromStorage() {
		IPersistentStorage storage = Services.GetInstance().GetPersistentStorage();
		// A saved memento with a different version is replaced by a new default one, which resets
		// the session count and the cooldown.
		if(storage.HasKey(SAVE_KEY) && storage.GetKeyVersion(SAVE_KEY) == SAVE_VERSION) {
			_memento = storage.Load<Memento>(SAVE_KEY);
		} else {
			_memento = new Memento();
			storage.Register(SAVE_KEY, _memento, SAVE_VERSION);
		}
	}
	
	protected override void Awake() {
		base.Awake();
		
		EventDispatcher.onAvatarSelected += IncreaseGameSession;
		EventDispatcher.onAlbumScene += IncreaseGameSession;
		EventDispatcher.onStickerPasted += PastedSticker;
	}
	
	private void Start () {
        Singleton<SituationManager>.GetInstance().RegisterListener(SituationManager.Situations.Album, this);
    }
    
    private const SituationManager.Situations ALBUM_MENU_SITUATION = SituationManager.Situations.Album;
    private const string TUTO_CHECKPOINT = "MainTutoCompleted";
    private const int PRIORITY = 8;

    //Normally this is called as Callback
    public void ReviewApp(Action<SituationManager.Situations, ISituationListener> callback) {
        this.shownInThisRun = true;
        // The situation callback waits until the dialog closes, and it always reports the album
        // situation.
        Action onClose = () => callback.Invoke(ALBUM_MENU_SITUATION, this);
		Singleton<UIWidgetMaker>.GetInstance().MakeRateAppDialog(false, onClose);
		Services.GetInstance().GetAnalytics().SendEvent("Rating", "RatingPopup", "Shown");
		DateTime now = TimeKeeper.Now();
		// Stored as ticks, which ReadyToShow compares directly against TimeKeeper.Now.
		this.memento.nextRequest = now.AddSeconds(this.secondsCooldown).Ticks;
    }
    
	private void PastedSticker(Sticker sticker, bool firstTime) {
		stickerPasted = true;		
	}


    public void Run(SituationManager.Situations situation, Action<SituationManager.Situations, ISituationListener> callback) {
        if (this.ReadyToShow()) {
            this.ReviewApp(callback);
        }
        else {
            callback.Invoke(situation, this);
        }
    }

    public int GetPriority() {
        return PRIORITY;
    }

	private void IncreaseGameSession() {
		if(!increasedSession) {
			increasedSession = true;
			this.memento.gameSession++;
		}
	}

    public bool WasShown() {
        return this.shownInThisRun;
    }

    private bool ReadyToShow() {
        // Requires at least 3 counted sessions, a sticker pasted this run, an elapsed cooldown and
        // the main tutorial checkpoint reached.
        return this.memento.gameSession >= 3 && this.stickerPasted && (TimeKeeper.Now()).Ticks >= this.memento.nextRequest
            && Singleton<TutorialManager>.GetInstance().WasItReachedCheckpoint(TUTO_CHECKPOINT);
    }
	
	protected override void OnDestroy() {
		base.OnDestroy();
		EventDispatcher.onStickerPasted -= PastedSticker;
		EventDispatcher.onAvatarSelected -= IncreaseGameSession;
		EventDispatcher.onAlbumScene -= IncreaseGameSession;

        if (Singleton<SituationManager>.GetInstance() != null) {
            Singleton<SituationManager>.GetInstance().UnregisterListener(SituationManager.Situations.Album, this);
        }
	}
}
