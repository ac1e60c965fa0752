/*
 * Button handler that opens the store page held in a remotely adjustable static field and then
 * destroys the screen it belongs to.
 */
using UnityEngine;
using TaldeDex;

public class NewGameBtn : MonoBehaviour {

	[GameDesignParam("STORE", "")]
	private static string TOWER_LINK_ANDROID_URL = "https://play.google.com/store/apps/details?id=com.example.towerpowers";
	[GameDesignParam("STORE", "")]
	private static string TOWER_LINK_IOS_URL = "itms://itunes.apple.com/us/app/tower-power-flickem-up/id1150091977?&mt=8";

	public ScreenController screenC;

	static NewGameBtn() {
		RemoteGameDesign.ProcessStaticParams (typeof(NewGameBtn));
	}
	public void OnNewGameButton () {
		Application.OpenURL(TOWER_LINK_ANDROID_URL);
		// The screen is closed right after the link is opened.
		screenC.Destroy();
	}
}
