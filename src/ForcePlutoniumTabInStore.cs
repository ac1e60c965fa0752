/*
 * Each time this object is enabled, selects the first tab, index 0, of the current shop.
 */
using UnityEngine;

public class ForcePlutoniumTabInStore : MonoBehaviour {

	void OnEnable(){
		Singleton<UIWidgetMaker>.GetInstance().GetCurrentShop().SelectTab(0);
	}
}
