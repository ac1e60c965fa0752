/*
 * UI handler that logs a map-click analytics event and opens the world progression screen.
 */
using UnityEngine;

public class WorldProgressionScreenButton : MonoBehaviour 
{
	public void PressedButton()
	{
		TaldeDex.Services.GetInstance().GetAnalytics().SendEvent("Map", "MapClicked", "MapClicked", 0);
		Singleton<UIWidgetMaker>.GetInstance().MakeWorldProgressionScreen(false);
	}
}
