/*
 * Loads scenes through an intermediate loading scene. The static LoadScene records the target,
 * stops sounds and runs the transition effect if a UIWidgetMaker exists, then loads the loading
 * scene. There, Start shows a transition screen, or a waiting screen when no target was set, and
 * the coroutine loads the target once services are ready. Without a target it uses the scene saved
 * in the memento, falling back to Main.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using TaldeDex;

public class Loading : MonoBehaviour {
	public const string MAIN_SCENE = "Main";
	public const string ALBUM_SCENE = "album";
	public const string LOADING_SCENE = "Loading";
	public static string SAVE_KEY = "LOADING";
	private const int SAVE_VERSION = 0;

	[Serializable]
	public class Memento {
		public string defaultScene = string.Empty;

		public Memento() {}
	}

	private static Loading.Memento _memento = null;
	/// <summary>
	/// Loaded lazily on first use. A missing key, or a saved version other than SAVE_VERSION,
	/// registers a fresh empty memento instead.
	/// </summary>
	private static Loading.Memento memento {
		get {
			if (_memento == null) {
				InitializeMementoFromStorage();
			}
			return _memento;
		}
	}

	private static void InitializeMementoFromStorage() {
		IPersistentStorage storage = Services.GetInstance().GetPersistentStorage();
		if (storage.HasKey(SAVE_KEY) && storage.GetKeyVersion(SAVE_KEY) == SAVE_VERSION) {
			_memento = storage.Load<Memento>(SAVE_KEY, false);
		} else {
			_memento = new Memento();
			storage.Register(SAVE_KEY, _memento, SAVE_VERSION, false);
		}
	}

	public static void SetDefaultScene(string sceneName) {
		if (memento != null) {
			memento.defaultScene = sceneName;
		}
	}

	public static void LoadScene(string sceneName) {
		EventDispatcher.ChangeScene(sceneName);
		levelToLoad = sceneName;
		WwiseEventManager.StopAllSounds();
		if (Singleton<UIWidgetMaker>.GetInstance() != null) {
			Singleton<UIWidgetMaker>.GetInstance().MakeSceneTransitionPrevScreen(TransitionReady);
		} else {
			TransitionReady();
		}
	}

	private static void TransitionReady() {
		Services.LoadScene(LOADING_SCENE);
	}

	[SerializeField]
	private float minimunLoadingScreenTime;

	private AsyncOperation sceneLoadOp;

	/// <summary>
	/// Static so it survives the switch into the loading scene, where Start reads it.
	/// </summary>
	private static string levelToLoad;

	void Start(){
		Application.targetFrameRate = 60;

		if (levelToLoad == null) {
			Singleton<UIWidgetMaker>.GetInstance().MakeWaitingScreen();
		}
		else {
			Singleton<UIWidgetMaker>.GetInstance().MakeSceneTransitionScreen();
			PostSceneTransitionScreenHandler.MakePostSceneTransitionScreen(levelToLoad);
		}
		StartCoroutine (LoadScene ());
	}

	IEnumerator LoadScene(){
		yield return null;
		while(!Services.GetInstance().InitReady()) {
			yield return new WaitForSeconds(0.1f);
			// Gives up on loading while waiting if any asset bundle download has failed.
			if (Services.GetInstance().GetDownloadingBundlesErrors().Count > 0) {
				yield break;
			}
		}

		Services.GetInstance().GetAnalytics().EnterScreen(LOADING_SCENE);

		float timeLoading = Time.realtimeSinceStartup;

		while(!Services.GetInstance().AllInitReady) {
			yield return new WaitForSeconds(0.1f);
		}

		// Pads the screen time, measured from init ready, up to the minimum. E.g. a 2 s minimum
		// after 0.5 s of loading waits 1.5 s more in real time.
		timeLoading = Time.realtimeSinceStartup - timeLoading;
		if (timeLoading < minimunLoadingScreenTime) {
			yield return new WaitForSecondsRealtime(minimunLoadingScreenTime - timeLoading);
		}

		if (levelToLoad == null) {
			if (memento != null && !string.IsNullOrEmpty(memento.defaultScene)) {
				levelToLoad = memento.defaultScene;
			} else {
				levelToLoad = MAIN_SCENE;
			}
		}

		yield return Services.LoadSceneAsync(levelToLoad, "scenes");
	}
}
