/*
 * Tracks popup screens through enable and disable. Each enable counts a screen as open, passes its
 * name to the tutorial manager and raises a popup-open event. Each disable does the reverse, and
 * when the count shared by all instances reaches zero an all-closed event fires.
 */
using UnityEngine;

public class OpenPopupEventOnEnabled : MonoBehaviour
{
	public string screenName = string.Empty;

	private static int tutoScreenOpenNameHash = Animator.StringToHash("OpenScreenName");

	private static int tutoScreenCloseNameHash = Animator.StringToHash("CloseScreenName");

	/// <summary>
	/// Shared by every instance, so enables and disables must pair up; the all-closed event fires
	/// only when the count lands exactly on zero.
	/// </summary>
	private static int screensCounter = 0;

	private void OnEnable()
	{
		OpenPopup(screenName, base.gameObject);
	}

	private void OnDisable()
	{
		ClosePopup(screenName, base.gameObject);
	}

	private static void OpenPopup(string screenName, GameObject screenGO)
	{
		screensCounter++;
		if (Singleton<TutorialManager>.GetInstance() != null)
		{
			Singleton<TutorialManager>.GetInstance().SetString(tutoScreenOpenNameHash, screenName);
		}
		EventDispatcher.PopupOpen(screenName, screenGO);
	}

	private static void ClosePopup(string screenName, GameObject screenGO)
	{
		screensCounter--;
		if (Singleton<TutorialManager>.GetInstance() != null)
		{
			Singleton<TutorialManager>.GetInstance().SetString(tutoScreenCloseNameHash, screenName);
		}
		EventDispatcher.PopupClose(screenName, screenGO);
		if (screensCounter == 0)
		{
			EventDispatcher.AllPopupClosed();
		}
	}

	public static int GetOpenedScreens()
	{
		return screensCounter;
	}
}
