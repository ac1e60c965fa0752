/*
 * Survives scene loads and checks every frame until services are fully initialized. It then sends
 * one screen_loading quality event and destroys itself.
 */
using UnityEngine;
using System.Collections;
using TaldeDex;

public class LoadingQualityEvents : MonoBehaviour {
	// Use this for initialization
	void Start () {
		DontDestroyOnLoad(gameObject);
		StartCoroutine(SendLoadingEvents());
	}

	IEnumerator SendLoadingEvents() {
		while(!Services.FullInitReady()) {
			yield return new WaitForEndOfFrame();
		}
		Services.GetInstance().GetAnalytics().SendQualityEvent("screen_loading");
		Destroy(gameObject);
	}
}
