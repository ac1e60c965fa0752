/*
 * Shows local and cloud save summaries side by side so the player picks one. Setup fills both
 * columns and raises the static ResolvingConflict flag, and OnDestroy lowers it. Each Resolve
 * button calls the matching cloud-conflict service and closes the screen through ScreenController.
 * Awake forces the normal camera and OnDestroy releases it.
 */
using UnityEngine;
using System;
using TaldeDex.Social;
using TaldeDex;
using UnityEngine.UI;

public class ResolveConflictScreen : MonoBehaviour {
	private const string PLAYTIME = "playtime";
	private const string GEMS = "gems";
	private const string COINS = "coins";
	private const string FEATURES = "features";

	[SerializeField]
	private Text localPlaytime;
	[SerializeField]
	private Text localGems;
	[SerializeField]
	private Text localCoins;
	[SerializeField]
	private Text localUnlockedFloyds;

	[SerializeField]
	private Text remotePlaytime;
	[SerializeField]
	private Text remoteGems;
	[SerializeField]
	private Text remoteCoins;
	[SerializeField]
	private Text remoteUnlockedFloyds;

    private TaldeDex.Services services;
    private const string TIME_PLAYED = "TIME_PLAYED";

    /// <summary>
    /// Static, so other code can check whether a conflict screen is open.
    /// </summary>
    public static bool ResolvingConflict { get; private set; }

	private void Awake() {
        this.services = TaldeDex.Services.GetInstance();
        UIWidgetMaker.GetInstance().ForceNormalCamera(true);
	}

	private void OnDestroy() {
		ResolvingConflict = false;
        UIWidgetMaker.GetInstance().ForceNormalCamera(false);
	}

	public void Setup(SerializableDictionary<string, System.Object> local, SerializableDictionary<string, System.Object> remote) {
		// Missing keys fall back to 0, or "1" for features. Playtime is unboxed as long, so it
		// must be stored as a boxed long.
		this.localPlaytime.text = this.GenTimeSpanFromMillisec(local.ContainsKey(PLAYTIME) ? (long)local[PLAYTIME] : 0L);
        this.localGems.text = local.ContainsKey(GEMS) ? local[GEMS].ToString() : "0";
        this.localCoins.text = local.ContainsKey(COINS) ? local[COINS].ToString() : "0";
        this.localUnlockedFloyds.text = local.ContainsKey(FEATURES) ? local[FEATURES].ToString() : "1";

		this.remotePlaytime.text = this.GenTimeSpanFromMillisec(remote.ContainsKey(PLAYTIME) ? (long)remote[PLAYTIME] : 0L);
        this.remoteGems.text = remote.ContainsKey(GEMS) ? remote[GEMS].ToString() : "0";
        this.remoteCoins.text = remote.ContainsKey(COINS) ? remote[COINS].ToString() : "0";
        this.remoteUnlockedFloyds.text = remote.ContainsKey(FEATURES) ? remote[FEATURES].ToString() : "1";
		
		ResolvingConflict = true;
	}

	/// <summary>
	/// Only hours, minutes and seconds reach the localized format. Hours are the total hours, so
	/// 90,000,000 ms (25 h) gives hours "25".
	/// </summary>
	private string GenTimeSpanFromMillisec(long millisec) {
		TimeSpan time = TimeSpan.FromMilliseconds(millisec);
        // "00" pads each part to two digits: 65,000 ms gives "00", "01", "05".
        string res = String.Format(this.services.GetI18NSupport().LocalizeString(TIME_PLAYED), ((long)time.TotalHours).ToString("00"),
                                                                time.Minutes.ToString("00"), 
                                                                time.Seconds.ToString("00"));
        return res;
	}

	public void ResolveCloud() {
        // Only the cloud choice tears down a running tutorial, and only if a TutorialManager
        // exists.
        TutorialManager tutorialManager = Singleton<TutorialManager>.GetInstance();
        if (tutorialManager != null) {
            tutorialManager.DestroyTutorial();
        }
		services.CloudConflictResolveRemote();
		this.GetComponent<ScreenController>().Destroy();
	}

	public void ResolveLocal() {
		services.CloudConflictResolveLocal();
		this.GetComponent<ScreenController>().Destroy();
	}

	public void ResolveLocalDisableRemote() {
		services.CloudConflictResolveDisable();
		this.GetComponent<ScreenController>().Destroy();
	}
}
