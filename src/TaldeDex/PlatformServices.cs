/*
 * Bridges native platform callbacks to the game as one persistent Unity object: most Send...
 * methods log the incoming string message, forward it to the Services singleton, the store, ad
 * network or analytics, and raise a static event for listeners. Awake destroys duplicates,
 * registers this instance with Services and starts a recurring tick; Update and the application
 * lifecycle handlers do nothing until Services.FullInitReady returns true. Store, ad network,
 * analytics and Facebook are injected through setters and must be set before their callbacks
 * arrive. It also applies a forced screen resolution and routes the Escape key to a one-shot back
 * action.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using TaldeDex.Internal;

namespace TaldeDex {
public class PlatformServices : MonoBehaviour, IPlatformServices {

	public delegate void PurchaseUpdate(string sku);
	public delegate void PurchaseFailed(string sku);
	public delegate void PurchaseSuccess(string sku);
	public delegate void GameServicesAccountUpdate();
	public delegate void FacebookAccountUpdate();
	public delegate void AdStarted();
	public delegate void AdEnded();
	public delegate void GotVideoAdReward(string sku);
	public delegate void GameWillRestart();
	public delegate void LeaderboardScores(string leaderboard, List<PlayerScore> scores);
	public delegate void RestorePurchasesFinishedDelegate();
	public delegate void RestorePurchasesFailedDelegate(string error);
	/// <summary>
	/// Events are static, so subscribers need no reference to the instance; each raiser checks for
	/// null because invoking an event with no subscribers would throw.
	/// </summary>
	public static event PurchaseUpdate OnPurchaseUpdate;
	public static event PurchaseFailed OnPurchaseFailed;
	public static event PurchaseSuccess OnPurchaseSuccess;
	public static event GameServicesAccountUpdate OnGameServicesAccountUpdate;
	public static event FacebookAccountUpdate OnFacebookAccountUpdate;
	public static event AdStarted OnAdStarted;
	public static event AdEnded OnAdEnded;
	public static event GotVideoAdReward OnGotVideoAdReward;
	public static event GameWillRestart OnGameWillRestart;
	public static event LeaderboardScores OnLeaderboardScores;
	public static event RestorePurchasesFinishedDelegate OnRestorePurchasesFinished;
	public static event RestorePurchasesFailedDelegate OnRestorePurchasesFailed;

	/// <summary>
	/// Assigned from outside through the setters below; callbacks and lifecycle handlers that use
	/// these fields assume they were set.
	/// </summary>
	Store store;
	AdNetwork adNetwork;
	Analytics analytics;
	public GameObject gdOverlay;
	public GameObject debugHUD;
	Vector3 mouseDownPos;
	IFacebookInternal facebook;
	GameObject debugHUDInstance;
	System.Action backAction;
	public Texture2D facebookDefaultImage;

	/// <summary>
	/// Zero in either component means no forced resolution; CheckForResolutionChange then fills it
	/// from the current screen and applies it only when it differs.
	/// </summary>
	[GameDesignParam("DEBUG", "", Help = "Force device resolution.")]
	public Vector2 forceResolution;

	public void SetRemoteGameDesignParamsHolder(RemoteGameDesignParamsHolder h) {
	}

	void Awake() {
		// Keeps a single instance across scene loads: a second copy destroys itself before
		// registering anything with Services.
		if (Services.GetInstance().GameObjectAlreadyExists()) {
			DestroyImmediate(gameObject);
			return;
		}
		DontDestroyOnLoad(gameObject);

		transform.SetSiblingIndex(0);

		// The optional quality selector on the same object picks the texture variant, which has to
		// be stored before Services.Init runs.
		IQualitySelector qsel = GetComponent<IQualitySelector>();
		if (qsel != null) {
			Services.GetInstance().textureVariant = qsel.GetGraphicsVariant();
		}

		Services.GetInstance().Init(this);

		StartCoroutine(LongTick());
	}

	void Start() {
		RemoteGameDesign.ProcessInstanceParams(this);

		ResolutionHack();

		StartCoroutine(WaitForServicesInit());
	}

	void ResolutionHack() {
		// A resolution already set in the inspector or by remote params is left untouched.
		if (forceResolution.x != 0.0 || forceResolution.y != 0.0) {
			return;
		}
		// Halves a 1536x2048 portrait or 2048x1536 landscape screen when the device reports 256 MB
		// of graphics memory; for example 1536x2048 becomes 768x1024.
		if(Screen.currentResolution.width == 1536 && Screen.currentResolution.height == 2048 &&
		   SystemInfo.graphicsMemorySize == 256) {
			forceResolution.x = 768;
			forceResolution.y = 1024;
		}
		if(Screen.currentResolution.width == 2048 && Screen.currentResolution.height == 1536 &&
		   SystemInfo.graphicsMemorySize == 256) {
			forceResolution.x = 1024;
			forceResolution.y = 768;
		}
	}

	/// <summary>
	/// Only waits for init; nothing follows the loop.
	/// </summary>
	IEnumerator WaitForServicesInit() {
		while (!Services.FullInitReady()) {
			yield return new WaitForSeconds(0.1f);
		}
	}

	void Update() {
		if (!Services.FullInitReady())
			return;
		CheckForResolutionChange();
		CheckForBackKey();
	}

	void CheckForResolutionChange() {
		Resolution res = Screen.currentResolution;
		// With no forced value the current resolution is adopted, so the comparison below is false
		// and nothing changes.
		if (forceResolution.x == 0.0 || forceResolution.y == 0.0) {
			forceResolution.x = res.width;
			forceResolution.y = res.height;
		}
		// Applies a forced size fullscreen once and then clears it; for example a forced 768x1024
		// on a 1536x2048 screen calls SetResolution(768, 1024, true), and the next frame adopts
		// whatever the current resolution is.
		if (forceResolution.x != res.width || forceResolution.y != res.height) {
			Screen.SetResolution((int)forceResolution.x, (int)forceResolution.y, true);
			forceResolution = Vector2.zero;
		}
	}

	void OnApplicationQuit() {
		if (!Services.FullInitReady())
			return;
		Services.GetInstance().OnMaybeClosing();
	}

	/// <summary>
	/// Analytics hears both states; pausing suspends audio and lets Services react to a possible
	/// close, while resuming reactivates the Facebook app and wakes audio.
	/// </summary>
	void OnApplicationPause(bool pauseStatus) {
		if (!Services.FullInitReady())
			return;
		analytics.AppPause(pauseStatus);
		if (!pauseStatus) {
			facebook.ActivateApp();
			AkSoundEngine.WakeupFromSuspend();
		} else {
			AkSoundEngine.Suspend();
			Services.GetInstance().OnMaybeClosing();
		}
	}

	/// <summary>
	/// Losing focus does the same as pausing plus ApplicationPause; gaining focus also calls
	/// ApplicationResume.
	/// </summary>
	void OnApplicationFocus(bool focusStatus) {
		if (!Services.FullInitReady())
			return;
		if (focusStatus) {
			facebook.ActivateApp();
			AkSoundEngine.WakeupFromSuspend();
			Services.GetInstance().ApplicationResume();
		} else {
			Services.GetInstance().ApplicationPause();
			AkSoundEngine.Suspend();
			Services.GetInstance().OnMaybeClosing();
		}
	}

	public void SetStore(Store s) {
		store = s;
	}

	public void SetAdNetwork(AdNetwork an) {
		adNetwork = an;
	}

	public void SetAnalytics(Analytics a) {
		analytics = a;
	}

	public void SetFacebook(IFacebookInternal f) {
		facebook = f;
	}

	public MonoBehaviour GetSceneScript() { return this; }

	/// <summary>
	/// The raw message is the SKU and is passed unchanged to subscribers.
	/// </summary>
	void SendPurchaseUpdate(string msg) { // sku as param!
		Log.d("Got SendPurchaseUpdate({0}) from platform!", msg);
		if (PlatformServices.OnPurchaseUpdate != null) {
			PlatformServices.OnPurchaseUpdate(msg);
		}
	}

	public void SendPurchaseFailed(string msg) { // sku as param!
		Log.d("Got SendPurchaseFailed({0}) from platform!", msg);
		if (PlatformServices.OnPurchaseFailed != null) {
			PlatformServices.OnPurchaseFailed(msg);
		}
	}

	public void SendPurchaseSuccess(string msg) { // sku as param!
		Log.d("Got SendPurchaseSuccess({0}) from platform!", msg);
		if (PlatformServices.OnPurchaseSuccess != null) {
			PlatformServices.OnPurchaseSuccess(msg);
		}
	}

	void SendGameServicesAccountUpdate(string msg) {
		Log.d("Got GameServicesAccountUpdate({0}) from platform!", msg);
		Services.GetInstance().GameServicesAccountChange();
		if (PlatformServices.OnGameServicesAccountUpdate != null) {
			PlatformServices.OnGameServicesAccountUpdate();
		}
	}

	void SendFacebookAccountUpdate(string msg) {
		Log.d("Got SendFacebookAccountUpdate({0}) from platform!", msg);
		Services.GetInstance().FacebookAccountChange();
		if (PlatformServices.OnFacebookAccountUpdate != null) {
			PlatformServices.OnFacebookAccountUpdate();
		}
	}

	/// <summary>
	/// Listeners hear of the ad before the game pauses; on ad end the game resumes before listeners
	/// are told.
	/// </summary>
	void SendAdStarted(string msg) {
		Log.d("Got SendAdStarted({0}) from platform!", msg);
		if (OnAdStarted != null) {
			OnAdStarted();
		}
		Services.GetInstance().PauseGame();
	}

	void SendAdEnded(string msg) {
		Log.d("Got SendAdEnded({0}) from platform!", msg);
		Services.GetInstance().ResumeGame();
		if (OnAdEnded != null) {
			OnAdEnded();
		}
	}

	void SendProductListing(string msg) {
		store.OnProductListing(new MessageProductListing(msg));
	}

	void SendProductActivation(string msg) {
		store.OnProductActivation(new MessageProductActivation(msg));
	}

	/// <summary>
	/// The message is only logged; the SKU comes from the ad network, and the event fires only when
	/// CollectReward returns true.
	/// </summary>
	void SendVideoAdReward(string msg) {
		Log.d("Got SendVideoAdReward({0}) from platform!", msg);
		string sku;
		if (adNetwork.CollectReward(out sku) && OnGotVideoAdReward != null) {
			OnGotVideoAdReward(sku);
		}
	}

	/// <summary>
	/// This and the next three handlers pass the ad network name straight to analytics.
	/// </summary>
	void SendAdNetworkDisplayedAd(string network) {
		analytics.AdNetworkDisplayedAd(network);
	}

	void SendAdNetworkFailed(string network) {
		analytics.AdNetworkFailed(network);
	}

	void SendAdNetworkNotReady(string network) {
		analytics.AdNetworkNotReady(network);
	}

	void SendAdNetworkClicked(string network) {
		analytics.AdNetworkClickedAd(network);
	}

	void SendGoogleTagManagerUpdate(string msg) {
		// Send callback to Services.cs.
		Services.GetInstance().OnUpdateFromRemoteConfig();
	}

	/// <summary>
	/// The message is parsed even when nobody is subscribed.
	/// </summary>
	void SendLeaderboardScores(string msg) {
		MessageLeaderboardScores mls = new MessageLeaderboardScores(msg);
		if (OnLeaderboardScores != null) {
			OnLeaderboardScores(mls.leaderboard, mls.scores);
		}
	}

	void SendSetUserEmail(string email) {
		analytics.SetUserEmail(email);
	}

	public void SendGameWillRestart() {
		if (OnGameWillRestart != null) {
			OnGameWillRestart();
		}
	}

	/// <summary>
	/// The message is parsed into playtime and data, which Services uses to load the cloud save.
	/// </summary>
	void SendGameStateLoad(string msgEnc) {
		MessageGameStateLoad mgsl = new MessageGameStateLoad(msgEnc);
		Services.GetInstance().LoadGameStateFromCloud(mgsl.playtime, mgsl.data);
	}

	void SendGameStateNotFound(string msg) {
		Services.GetInstance().CloudGameStateNotFound();
	}

	void SendRestorePurchasesFinished() {
		Log.d("Restore purchases success!");
		if (OnRestorePurchasesFinished != null) {
			OnRestorePurchasesFinished();
		}
	}

	void SendRestorePurchasesFailed(string error) {
		Log.d("Restore purchases failed: {0}", error);
		if (OnRestorePurchasesFailed != null) {
			OnRestorePurchasesFailed(error);
		}
	}

	void GameCenterSaveComplete(string msg) {
		Services.GetInstance().GetPersistentStorage().GameCenterSaveComplete();
	}

	/// <summary>
	/// The message content is ignored.
	/// </summary>
	void SendQuitGame(string msg) {
		Application.Quit();
	}

	/// <summary>
	/// After init it calls OnLongTick forever at intervals of 60 to 69 seconds, since the integer
	/// Random.Range excludes its upper bound.
	/// </summary>
	IEnumerator LongTick() {
		while (!Services.FullInitReady())
			yield return new WaitForSeconds(0.1f);

		while(true) {
			Services.GetInstance().OnLongTick();
			yield return new WaitForSeconds(UnityEngine.Random.Range(60, 70));
		}
	}

	/// <summary>
	/// The action is cleared before it runs, so it fires at most once per registration and can
	/// register a new action without that being overwritten.
	/// </summary>
	void CheckForBackKey() {
		if (Input.GetKeyDown(KeyCode.Escape)) {
			if (backAction != null) {
				System.Action tmp = backAction;
				ResetBackKeyAction();
				tmp();
			} else {
				Log.d("System exit app dialog.");
			}
		}
	}

	/// <summary>
	/// The system exit dialog is enabled only when no back action is set, so passing null
	/// re-enables it.
	/// </summary>
	public void SetBackKeyAction(System.Action act) {
		backAction = act;
		Services.GetInstance().GetHardware().EnableExitSystemDialog(backAction == null);
	}

	public System.Action GetBackKeyAction() {
		return backAction;
	}

	/// <summary>
	/// Equivalent to SetBackKeyAction(null).
	/// </summary>
	public void ResetBackKeyAction() {
		backAction = null;
		Services.GetInstance().GetHardware().EnableExitSystemDialog(true);
	}

}

}
