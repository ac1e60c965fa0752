/*
 * Shows asset bundle download progress as a fill bar, a percentage and a speed label, and switches
 * between a downloading and a loading description. Only the first instance ever runs, because a
 * static flag makes later ones deactivate themselves. The panel stays transparent until
 * localization is ready, while Update polls the bundle manager every frame.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using AssetBundles;

[RequireComponent(typeof(CanvasGroup))]
public class BundlesLoadingBar : MonoBehaviour {
	private CanvasGroup cg;

	/// <summary>
	/// Static, so it holds for the rest of the app session and any later bar disables itself in
	/// Start.
	/// </summary>
	private static bool alreadyLoaded = false;

	[SerializeField] private Text label;
	[SerializeField] private Text downloadSpeedLabel;
	[SerializeField] private Image slider;
	
	[SerializeField] private GameObject downloadingBundlesDescription;
	[SerializeField] private GameObject loadingBundlesDescription;
	
	private float lastSpeedUpdateTime = -1f;
	private const float UPDATE_SPEED_INTERVAL = 1f;

    // Use this for initialization
    void Start() {

        if (alreadyLoaded) {
            gameObject.SetActive(false);
            return;
        }

        alreadyLoaded = true;

        slider.fillAmount = 0;

        cg = GetComponent<CanvasGroup>();
        
        downloadingBundlesDescription.SetActive(false);
        loadingBundlesDescription.SetActive(true);

        label.text = "0%";

        StartCoroutine(WaitAndShow());
    }

    private IEnumerator WaitAndShow() {
        cg.alpha = 0;

        // Checks every 0.1 s, not every frame, until localized strings exist.
        while (!TaldeDex.Services.GetInstance().L10NReady) {
            yield return new WaitForSeconds(0.1f);
        }
        GetComponent<Localize>().enabled = true;

        cg.alpha = 1;
    }

    // Update is called once per frame
    void Update() {
            
        List<string> bundleNames = AssetBundleManager.GetDownloadingBundleNames();

        float progress = AssetBundleManager.GetDownloadProgress();

        UpdateDownloadSpeed();

        progress = Mathf.Clamp(progress, 0.0f, 1.0f);

        // Progress shows as zero when there is no name list, when the only name is "Android" or
        // "iOS", or after any download error.
        if (bundleNames == null ||
            bundleNames.Count == 1 && (bundleNames[0] == "Android" || bundleNames[0] == "iOS") || 
            AssetBundleManager.AnyDownloadError()) {

            progress = 0;
        }

        slider.fillAmount = progress;

        // Format "0" rounds, so a progress of 0.456 shows as "46%".
        label.text = (100f * progress).ToString("0") + "%";

        if (bundleNames != null) {

            // Downloading mode needs at least one name and progress strictly between 0 and 1, so
            // finished or zeroed progress counts as loading.
            bool downloadingBundles = (bundleNames.Count > 0 && progress != 1 && progress != 0);

            // At most one of the two objects changes per frame, and the other catches up on a
            // later frame.
            if (downloadingBundlesDescription != null && downloadingBundlesDescription.activeSelf != downloadingBundles) {
                downloadingBundlesDescription.SetActive(downloadingBundles);
            } else if (loadingBundlesDescription != null && loadingBundlesDescription.activeSelf == downloadingBundles) {
                loadingBundlesDescription.SetActive(!downloadingBundles);
            }
        }
    }

    private void UpdateDownloadSpeed() {
        float now = Time.unscaledTime;

        // The speed label refreshes at most once per second of unscaled time, and the -1 start
        // makes any call after time 0 update at once.
        if (now - lastSpeedUpdateTime > UPDATE_SPEED_INTERVAL) {

            lastSpeedUpdateTime = now;

            float speed = AssetBundleManager.GetDownloadSpeed();

            downloadSpeedLabel.text = speed.ToString("0") + " Kb/s";
        }
    }
}
