/*
 * Shows the new game popup at most once per session when the main menu situation runs. The
 * component registers with SituationManager in Start and survives scene loads; each time Run is
 * called it either hands control straight back through the callback or opens the popup and hands
 * control back only after its closing animation.
 */
using System;
using UnityEngine;
using TaldeDex;

public class NewGamePopUp : MonoBehaviour, ISituationListener {

	private const SituationManager.Situations SITUATION = SituationManager.Situations.MainMenu;
	private const int SITUATION_PRIORITY = 10;

	[GameDesignParam("STORE", "",Help = "New game popup is enabled")]
	private static bool newGamePopupEnabled = false;

	private UIWidgetMaker widgetMaker;
	/// <summary>
	/// Static, so it stays set across scene loads and instances until the app restarts.
	/// </summary>
	private static bool alreadyShownOnThisSession = false;

	static NewGamePopUp() {
		RemoteGameDesign.ProcessStaticParams (typeof(NewGamePopUp));
	}

	private void Start () {
		widgetMaker = Singleton<UIWidgetMaker> .GetInstance();
		Singleton<SituationManager> .GetInstance ().RegisterListener (SituationManager.Situations.MainMenu, this);
    	DontDestroyOnLoad(this);
	}

	private void OnDestroy () {
		if (Singleton<SituationManager>.GetInstance () != null)
			Singleton<SituationManager>.GetInstance ().UnregisterListener (SituationManager.Situations.MainMenu, this);
	}

	void ISituationListener.Run (SituationManager.Situations situation, Action<SituationManager.Situations,ISituationListener> callback) {
		// Skipped when already shown, when the remote flag is off, or before the main tutorial
		// checkpoint; the callback still runs so the situation can continue.
		if (alreadyShownOnThisSession || !newGamePopupEnabled || !Singleton<TutorialManager>.GetInstance().WasItReachedCheckpoint("MainTutoCompleted")) {
			callback.Invoke (SituationManager.Situations.MainMenu, this);
			return;
		}
		alreadyShownOnThisSession = true;
		// After the popup closes, the listener unregisters so later main menu runs never reach it
		// again.
		Action animationClosingCallback = delegate (){
			callback.Invoke (SituationManager.Situations.MainMenu, this);
			Singleton<SituationManager>.GetInstance ().UnregisterListener (SituationManager.Situations.MainMenu, this);
		};
		widgetMaker.MakeNewGameScreen(true,animationClosingCallback);
	}

	int ISituationListener.GetPriority() {
		return SITUATION_PRIORITY;
	}
}
