/*
 * Steers players who have finished the main tutorial into the album from the main menu, up to a
 * design-set number of times, and counts those visits in a saved record. Start loads the record,
 * hooks game events and, when eligible, registers for the main-menu situation. Run then fires the
 * tutorial trigger if stickers are waiting and arms counting. Later scene changes to the album add
 * to the count.
 */
using System;
using TaldeDex;
using UnityEngine;

public class AlbumButton : MonoBehaviour, ISituationListener
{
	private bool playing;

	private bool checking;

	private const SituationManager.Situations SITUATION = SituationManager.Situations.MainMenu;

	private const int PRIORITY = 0;

	[Serializable]
	public class Memento
	{
		public int forcedTimesToAlbum;
	}

	/// <summary>
	/// Defaults to 5. The static constructor passes this type to RemoteGameDesign, which can
	/// replace this value before any instance reads it.
	/// </summary>
	[GameDesignParam("ALBUM", "", Help="Times the user will be forced to enter the album to paste the stickers")]
	public static int forcedTimesToAlbumCount = 5;

	private AlbumButton.Memento memento;

	private const int SAVE_VERSION = 1;

	public const string SAVE_KEY = "ALBUMBUTTON";

	static AlbumButton()
	{
		RemoteGameDesign.ProcessStaticParams(typeof(AlbumButton));
	}

	private int forceAlbumHash = Animator.StringToHash("ForceAlbum1");

	private void LoadMementoFromStorage()
	{
		IPersistentStorage persistentStorage = Services.GetInstance().GetPersistentStorage();
		// A saved record is used only when its stored version equals SAVE_VERSION. A missing or
		// other-version record is replaced by a new one starting at 0 and registered under the
		// same key, so raising the version restarts the count.
		if (persistentStorage.HasKey(SAVE_KEY) && persistentStorage.GetKeyVersion(SAVE_KEY) == SAVE_VERSION)
		{
			this.memento = persistentStorage.Load<AlbumButton.Memento>(SAVE_KEY, false);
		}
		else
		{
			this.memento = new AlbumButton.Memento();
			persistentStorage.Register<AlbumButton.Memento>(SAVE_KEY, this.memento, SAVE_VERSION, false);
		}
	}

	private void Start()
	{
		this.LoadMementoFromStorage();
		EventDispatcher.onStartReplay += new EventDispatcher.Callback(this.OnStartReplay);
		EventDispatcher.onGameOver += new Action(this.OnGameOver);
		EventDispatcher.onChangeScene += new Action<string>(this.OnChangeScene);
		// Registration happens only here, once. If a replay is running, the checkpoint is not
		// reached, or the count has hit the limit (for example 5 of 5), this instance does not
		// listen for the main menu.
		if (!this.playing && Singleton<TutorialManager>.GetInstance().WasItReachedCheckpoint("MainTutoCompleted") && this.memento.forcedTimesToAlbum < AlbumButton.forcedTimesToAlbumCount)
		{
			Singleton<SituationManager>.GetInstance().RegisterListener(SituationManager.Situations.MainMenu, this);
		}
	}

	private void OnDestroy()
	{
		EventDispatcher.onStartReplay -= new EventDispatcher.Callback(this.OnStartReplay);
		EventDispatcher.onGameOver -= new Action(this.OnGameOver);
		EventDispatcher.onChangeScene -= new Action<string>(this.OnChangeScene);
	}

	private void OnStartReplay()
	{
		this.playing = true;
	}

	private void OnGameOver()
	{
		this.playing = false;
	}

	private void OnChangeScene(string scene)
	{
		// checking is set by Run and never cleared, so after Run every change to the album scene
		// adds one.
		if (this.checking && scene == "album")
		{
			this.memento.forcedTimesToAlbum++;
		}
	}

	void ISituationListener.Run(SituationManager.Situations situation, Action<SituationManager.Situations, ISituationListener> callback)
	{
		// The trigger needs at least one sticker still to process, but checking is set either way,
		// so album visits count even without the forced prompt.
		if (!this.playing && Singleton<StickerManager>.GetInstance().GetAllStickersToProcess().Length > 0)
		{
			Singleton<TutorialManager>.GetInstance().SetTrigger(this.forceAlbumHash);
		}
		this.checking = true;
	}

	int ISituationListener.GetPriority()
	{
		return 0;
	}
}
