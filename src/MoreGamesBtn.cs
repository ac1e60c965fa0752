/*
 * Button handler that opens the store link for more games held in a static field that remote game
 * design can replace.
 */
using UnityEngine;
using TaldeDex;

public class MoreGamesBtn : MonoBehaviour {

	[GameDesignParam("STORE", "")]
	private static string MORE_GAMES_ANDROID_URL = "market://dev?id=Example%20Studio";
	[GameDesignParam("STORE", "")]
	private static string MORE_GAMES_IOS_URL = "itms://itunes.com/apps/example-studio";

	static MoreGamesBtn() {
		RemoteGameDesign.ProcessStaticParams (typeof(MoreGamesBtn));
	}
	/// <summary>
	/// Always opens the Android URL field.
	/// </summary>
	public void OnMoreGamesButton () {
		Application.OpenURL(MORE_GAMES_ANDROID_URL);
	}
}
