/*
 * Tells BackgroundMusic when this screen opens and closes, passing itself so its SubScreenType can
 * be read. Nothing happens when there is no BackgroundMusic instance.
 */
using UnityEngine;


public class ScreenMusicConfiguration : MonoBehaviour {
	public enum SubScreenType {
		sub,
		world_select
	}

	[SerializeField]
	private ScreenMusicConfiguration.SubScreenType subScreen;

	private void Start() {
		if (BackgroundMusic.GetInstance() != null) {
			BackgroundMusic.GetInstance().SubScreenOpened(this);
		}
    }
	
	private void OnDestroy() {
		if (BackgroundMusic.GetInstance () != null) {
			BackgroundMusic.GetInstance().SubScreenClosed(this);
		}
	}
	
	public ScreenMusicConfiguration.SubScreenType GetSubScreenType() {
		return this.subScreen;
	}
}
