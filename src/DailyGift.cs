/*
 * Shows the daily gift popup on the main menu when a reward is waiting, acting as a situation
 * listener with priority 40. While the main tutorial has not reached its completed checkpoint, the
 * main-menu turn is handed straight back, and the gift appears instead when the tutorial-ended
 * event fires. Both routes clear the pending flag and unregister the listener, so the popup is not
 * opened by both.
 */
using UnityEngine;
using TaldeDex;

public class DailyGift : MonoBehaviour, ISituationListener {

	private const SituationManager.Situations SITUATION = SituationManager.Situations.MainMenu;
	private const int SITUATION_PRIORITY = 40;

	private const string DAILY_GIFT_FORMAT = "DAILY_GIFT_FORMAT";

	private const string GIFT_ID = "gift";

	private UIWidgetMaker widgetMaker;

	private bool dailyGiftRecived;
    private bool hookedToTutorial;

	private void Start () {
		widgetMaker = Singleton<UIWidgetMaker>.GetInstance ();

		Services services = Services.GetInstance ();
		IStore store = services.GetStore ();
		IGameDaily daily = store.GetDaily (GIFT_ID);
		// When no reward is pending, nothing is hooked or registered and the component stays idle.
		dailyGiftRecived = daily.HaveReward ();

        if (dailyGiftRecived) {
            if (!Singleton<TutorialManager>.GetInstance().WasItReachedCheckpoint("MainTutoCompleted")) {
                EventDispatcher.onMainTutorialEnded += OnMainTutorialCompleted;
                hookedToTutorial = true;
            }

            Singleton<SituationManager>.GetInstance ().RegisterListener (SituationManager.Situations.MainMenu, this);
        }
	}

	void OnDestroy () {
		if (hookedToTutorial) {
            EventDispatcher.onMainTutorialEnded -= OnMainTutorialCompleted;
        }

        if (Singleton<SituationManager>.GetInstance () != null) {
            Singleton<SituationManager>.GetInstance ().UnregisterListener (SituationManager.Situations.MainMenu, this);
        }
	}

	void ISituationListener.Run (SituationManager.Situations situation, System.Action<SituationManager.Situations, ISituationListener> callback) {
        // Before the tutorial is done, nothing is shown here; OnMainTutorialCompleted shows the
        // gift later.
        if (!Singleton<TutorialManager>.GetInstance().WasItReachedCheckpoint("MainTutoCompleted")) {
            callback(SituationManager.Situations.MainMenu, this);
            return;
        }

		// Cleared before showing, so a later tutorial-ended event does not open a second popup.
		dailyGiftRecived = false;
        widgetMaker.MakeDailyGift (true, delegate () {
			callback (SituationManager.Situations.MainMenu, this);
			// Control returns to the situation manager first, then the listener is removed so
			// later main-menu visits skip the gift.
			Singleton<SituationManager>.GetInstance ().UnregisterListener (SituationManager.Situations.MainMenu, this);
			return;
		});
	}

	int ISituationListener.GetPriority () {
		return SITUATION_PRIORITY;
	}

    private void OnMainTutorialCompleted () {

        if (dailyGiftRecived) {
			widgetMaker.MakeDailyGift (true, null);
			dailyGiftRecived = false;
            Singleton<SituationManager>.GetInstance().UnregisterListener(SituationManager.Situations.MainMenu, this);
		}
	}

}
