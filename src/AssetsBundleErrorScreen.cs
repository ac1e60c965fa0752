/*
 * Keeps an error overlay invisible and non-interactive until asset bundle downloads report errors.
 * It then shows the overlay for as long as errors remain. Localization on the overlay is switched
 * on once L10N is ready, and a button can quit the app.
 */
using System.Collections;
using System.Collections.Generic;
using AssetBundles;
using UnityEngine;

[RequireComponent(typeof(CanvasGroup))]
public class AssetsBundleErrorScreen : MonoBehaviour {
	private CanvasGroup cg;

	// Use this for initialization
	void Start () {
		cg = GetComponent<CanvasGroup>();
		
		cg.alpha = 0;
        cg.interactable = false;
		StartCoroutine(WaitAndShow());
	}
	
	// Update is called once per frame
	void Update() {
		// This check runs every frame, so the overlay hides again as soon as the error list
		// empties.
		if (TaldeDex.Services.GetInstance().GetDownloadingBundlesErrors().Count > 0) {
			cg.alpha = 1.0f;
            cg.interactable = true;
		} else {
			cg.alpha = 0.0f;
            cg.interactable = false;
		}
	}
	
	private IEnumerator WaitAndShow() {
		while(!TaldeDex.Services.GetInstance().L10NReady) {
            yield return null;
        }
		
		// The Localize component is enabled only now, after localized strings are available.
		GetComponent<Localize>().enabled = true;
	}

    
    public void CloseApp() {
        Application.Quit();
    }
}
