/*
 * Pushes a screen name to gameplay analytics on start and pops one screen on destroy, so each
 * instance marks a screen while it lives.
 */
using UnityEngine;

public class AnalyticsScreen : MonoBehaviour {
	
	[SerializeField] private string ScreenName;
    [Tooltip("The name of the screen will be changed dynamically and pushed")]
    [SerializeField] private bool dynamicScreen;

	// Use this for initialization
	void Start () {
        // With dynamicScreen set, nothing is pushed here and PushScreen waits for a runtime name,
        // yet OnDestroy still pops.
        if(!dynamicScreen)
		    PushScreen(ScreenName);
	}

	public void PushScreen(string screenName) {
		Singleton<GamePlayAnalytics>.GetInstance().PushScreen(screenName);
	}
			
	void OnDestroy () {
        GamePlayAnalytics gamePlayAnalytics = Singleton<GamePlayAnalytics>.GetInstance();
        if(gamePlayAnalytics)
		    gamePlayAnalytics.PopScreen();
	}
}
