using UnityEngine;

/// <summary>
/// Shows this object on game over and restart and hides it when an avatar is picked. It subscribes
/// in Awake and unsubscribes in OnDestroy, so it keeps listening while inactive and can reactivate
/// itself.
/// </summary>
public class ShowOnMainMenu : MonoBehaviour {
	void Awake(){
		EventDispatcher.onAvatarSelected += Hide;
		EventDispatcher.onGameOver += Show;
		EventDispatcher.onRestart += Show;
	}

	void OnDestroy(){
		EventDispatcher.onAvatarSelected -= Hide;
		EventDispatcher.onGameOver -= Show;
		EventDispatcher.onRestart -= Show;
	}

	void Hide(){
		gameObject.SetActive(false);
	}

	void Show(){
		gameObject.SetActive(true);
	}
}
