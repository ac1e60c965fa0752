/*
 * Opens the daily gift widget through the shared UIWidgetMaker instance.
 */
using UnityEngine;

public class DailyButton : MonoBehaviour {

	public void OpenDaily() {
		Singleton<UIWidgetMaker>.GetInstance().MakeDailyGift(false, null);
	}
}
