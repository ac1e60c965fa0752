using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using MiniJSON;
using TaldeDex.Internal;
using UnityEngine.SceneManagement;

namespace TaldeDex
{
	/// <summary>
	/// The framework's entry point: a plain singleton that the PlatformServices scene object
	/// initialises once. Init builds the platform drivers, the storage and every service on top of
	/// it; the game reaches them through the getters. On this machine every driver is a null
	/// driver and all of Init is synchronous, so every readiness flag is true when Init returns.
	/// </summary>
	public class Services
	{
		/// <summary>
		/// The game's configuration, shipped with the game: "store" and "adnetwork" sections.
		/// </summary>
		const string CONFIG_FILE = "config.json";
		/// <summary>
		/// The remote config value holding the remote params, a JSON object of path to value.
		/// </summary>
		const string REMOTE_PARAMS_KEY = "params";
		const int AB_SAVE_VERSION = 0;

		static Services instance;

		public static Services GetInstance()
		{
			if (instance == null)
				instance = new Services();
			return instance;
		}

		/// <summary>
		/// The asset bundle variant chosen by the quality selector.
		/// </summary>
		public string textureVariant;

		PlatformServices platformServices;

		// drivers
		IStoreImpl storeImpl;
		IGoogleAnalytics googleAnalytics;
		IFirebase firebase;
		IGameServicesInternal gameServices;
		IGameAnalytics gameAnalytics;
		IAppsFlyer appsFlyer;
		IGoogleTagManager googleTagManager;
		IMediaSharePlatform mediaShare;
		IFacebookInternal facebook;
		IHardware hardware;
		INotifications notifications;
		ICampaignReceiver campaignReceiver;

		// services
		PersistentStorageGameServices storage;
		GameSettings settings;
		AB_Version abVersion;
		GameMetrics gameMetrics;
		Analytics analytics;
		Store store;
		AdNetwork adNetwork;
		II18NSupport i18n;

		bool initReady = false;

		Dictionary<string, IRemoteConfigReceiver> receivers = new Dictionary<string, IRemoteConfigReceiver>();
		Dictionary<string, object> localOverrides = new Dictionary<string, object>();

		Action pauseGame = () => { };
		Action resumeGame = () => { };
		Action restartGame = () => { };
		Action<SerializableDictionary<string, object>, SerializableDictionary<string, object>> resolveCloudConflict;

		/// <summary>
		/// True while the PlatformServices object that ran Init is alive, so a copy arriving with a
		/// new scene knows it is not needed.
		/// </summary>
		public bool GameObjectAlreadyExists()
		{
			return platformServices != null;
		}

		public void Init(PlatformServices platformServices)
		{
			this.platformServices = platformServices;
			if (textureVariant != null)
				AssetBundles.AssetBundleManager.ActiveVariants = new[] { textureVariant };

			IPlatformFactory factory = new NullPlatformFactory();
			storeImpl = factory.NewStore();
			googleAnalytics = factory.NewGoogleAnalytics();
			firebase = factory.NewFirebase();
			gameServices = factory.NewGameServices();
			gameAnalytics = factory.NewGameAnalytics();
			appsFlyer = factory.NewAppsFlyer();
			googleTagManager = factory.NewGoogleTagManager();
			mediaShare = factory.NewMediaShare();
			facebook = factory.NewFacebook();
			hardware = factory.NewHardware();
			notifications = factory.NewNotifications();
			campaignReceiver = new CampaignReceiverNull();
			// No ad network driver exists for this platform (AdColony, Chartboost, Vungle and InMobi
			// are null), so none is registered with the AdNetwork and no ad is ever ready.

			storage = new PersistentStorageGameServices(gameServices);
			storage.SetResolveCloudConflict(resolveCloudConflict);

			settings = new GameSettings(storage);
			settings.LoadFromStorage();
			storage.EnableCloudSave(settings.GetBool(GameSettings.KEY_CLOUDSAVE, true));

			LoadAbVersion();

			gameMetrics = new GameMetrics(storage);
			storage.SetGameMetrics(gameMetrics);

			analytics = new Analytics(googleAnalytics, gameAnalytics, firebase, appsFlyer, facebook, gameServices, gameMetrics);
			platformServices.SetAnalytics(analytics);
			// The game's custom dimensions (Telemetry) register with analytics when first asked for.
			Telemetry.GetInstance();

			StartStore();

			facebook.SetGameMetrics(gameMetrics);
			platformServices.SetFacebook(facebook);

			receivers["facebook"] = facebook;
			initReady = true;

			// Overrides registered before Init were kept until the receivers existed.
			CommitLocalOverrides();

			googleTagManager.Init(ProjectConfig.GTM_CONTAINER);

			i18n = new I18NSupport();

			gameServices.GetPublicInterface().AutoSignIn();
		}

		/// <summary>
		/// The store and the ad network, set up from the config and from what storage holds.
		/// </summary>
		void StartStore()
		{
			Dictionary<string, object> config = LoadConfig();

			store = new Store(storeImpl, storage);
			store.SetAnalytics(analytics);
			store.SetGameMetrics(gameMetrics);
			store.SetPlatformServices(platformServices);
			store.Setup((Dictionary<string, object>)config["store"]);
			store.Init();
			platformServices.SetStore(store);

			adNetwork = new AdNetwork(storage);
			adNetwork.SetAnalytics(analytics);
			adNetwork.SetStore(store);
			adNetwork.Setup((Dictionary<string, object>)config["adnetwork"]);
			adNetwork.Init();
			platformServices.SetAdNetwork(adNetwork);

			receivers["store"] = store;
			receivers["adnetwork"] = adNetwork;
		}

		static Dictionary<string, object> LoadConfig()
		{
			using (Stream stream = typeof(Services).Assembly.GetManifestResourceStream(CONFIG_FILE))
			using (StreamReader reader = new StreamReader(stream))
			{
				return (Dictionary<string, object>)Json.Deserialize(reader.ReadToEnd());
			}
		}

		/// <summary>
		/// The player's A/B test group is chosen once and kept: the latest version for
		/// AB_LAST_PROB of new players, the one before it for the rest.
		/// </summary>
		void LoadAbVersion()
		{
			if (storage.HasKey(AB_Version.AB_KEY) && storage.GetKeyVersion(AB_Version.AB_KEY) == AB_SAVE_VERSION)
			{
				abVersion = storage.Load<AB_Version>(AB_Version.AB_KEY, false);
			}
			else
			{
				abVersion = new AB_Version();
				abVersion.version = UnityEngine.Random.value < AB_Version.AB_LAST_PROB ? ProjectConfig.APP_AB_VERSION : ProjectConfig.APP_AB_VERSION - 1;
				storage.Register<AB_Version>(AB_Version.AB_KEY, abVersion, AB_SAVE_VERSION, false);
			}
		}

		// Readiness
		// =============================================================================================================

		/// <summary>
		/// Store, ads, analytics and storage are up.
		/// </summary>
		public bool InitReady()
		{
			return initReady;
		}

		/// <summary>
		/// Localisation is loaded as well.
		/// </summary>
		public bool L10NReady
		{
			get { return i18n != null; }
		}

		/// <summary>
		/// Everything is up, asset bundles included (none are downloaded here).
		/// </summary>
		public bool AllInitReady
		{
			get { return initReady && L10NReady; }
		}

		public static bool FullInitReady()
		{
			return instance != null && instance.AllInitReady;
		}

		public static IEnumerator WaitForInit()
		{
			while (!FullInitReady())
				yield return null;
		}

		/// <summary>
		/// The errors of the asset bundles that failed to download.
		/// </summary>
		public List<string> GetDownloadingBundlesErrors()
		{
			return AssetBundles.AssetBundleManager.GetDownloadingErrors();
		}

		// Getters
		// =============================================================================================================

		public IStore GetStore() { return store; }
		public Analytics GetAnalytics() { return analytics; }
		public IPersistentStorage GetPersistentStorage() { return storage; }
		public II18NSupport GetI18NSupport() { return i18n; }
		public IGameSettings GetGameSettings() { return settings; }
		public GameMetrics GetGameMetrics() { return gameMetrics; }
		public IAdNetwork GetAdNetwork() { return adNetwork; }
		public IGameServices GetGameServices() { return gameServices.GetPublicInterface(); }
		public IFacebook GetFacebook() { return facebook.GetPublicInterface(); }
		public INotifications GetNotifications() { return notifications; }
		public IHardware GetHardware() { return hardware; }
		public ICampaignReceiver GetCampaignReceiver() { return campaignReceiver; }
		public int GetAbVersion() { return abVersion.version; }

		// Scenes
		// =============================================================================================================

		public static void LoadScene(string scene)
		{
			SaveBeforeSceneChange();
			SceneManager.LoadScene(scene);
		}

		/// <summary>
		/// Yielded by a coroutine until the scene is loaded. The scene is built in, so the asset
		/// bundle holding scenes is not used.
		/// </summary>
		public static IEnumerator LoadSceneAsync(string scene, string bundle)
		{
			SaveBeforeSceneChange();
			yield return SceneManager.LoadSceneAsync(scene);
		}

		public static void ReloadActiveScene()
		{
			LoadScene(GetActiveSceneName());
		}

		public static string GetActiveSceneName()
		{
			return SceneManager.GetActiveScene().name;
		}

		/// <summary>
		/// Objects of the scene being left register their state in storage and load it again in
		/// the next scene, which reads what was saved; so the state is saved first.
		/// </summary>
		static void SaveBeforeSceneChange()
		{
			if (instance != null && instance.storage != null)
				instance.storage.SaveAll();
		}

		// Game hooks
		// =============================================================================================================

		public void SetBackKeyAction(Action action)
		{
			platformServices.SetBackKeyAction(action);
		}

		public Action GetBackKeyAction()
		{
			return platformServices.GetBackKeyAction();
		}

		public void ResetBackKeyAction()
		{
			platformServices.ResetBackKeyAction();
		}

		public void SetPauseGame(Action action)
		{
			pauseGame = action;
		}

		public void SetResumeGame(Action action)
		{
			resumeGame = action;
		}

		public void SetRestartGame(Action action)
		{
			restartGame = action;
		}

		public void PauseGame()
		{
			pauseGame();
		}

		public void ResumeGame()
		{
			resumeGame();
		}

		public void ShareScreenshot(Action onDone)
		{
			mediaShare.ShareScreenshot(onDone);
		}

		/// <summary>
		/// Asks the device to turn local notifications on.
		/// </summary>
		public void SetNotifications()
		{
			notifications.InitNotifications();
		}

		// Remote params and local overrides
		// =============================================================================================================

		public void RegisterLocalOverride(string path, long v)
		{
			localOverrides[path] = v;
		}

		public void RegisterLocalOverride(string path, double v)
		{
			localOverrides[path] = v;
		}

		public void RegisterLocalOverride(string path, bool v)
		{
			localOverrides[path] = v;
		}

		/// <summary>
		/// Applies every registered override, e.g. "store/product/sku/pay_count", to the receiver
		/// named by the path's first part. Before Init they wait; Init applies them.
		/// </summary>
		public void CommitLocalOverrides()
		{
			if (!initReady)
				return;
			foreach (KeyValuePair<string, object> kvp in localOverrides)
				UpdateParamFromRemote(kvp.Key, kvp.Value);
		}

		void UpdateParamFromRemote(string path, object value)
		{
			string[] parts = path.Split('/');
			IRemoteConfigReceiver receiver;
			if (!receivers.TryGetValue(parts[0], out receiver) || !receiver.UpdateParamFromRemote(parts, 1, value))
				Log.w("Remote param {0} was not applied.", path);
		}

		/// <summary>
		/// The remote params are a JSON object of path to value: "gamedesign/key" values go to
		/// RemoteGameDesign, "version" is the params version, any other path goes to its receiver.
		/// Local overrides are applied again on top.
		/// </summary>
		public void OnUpdateFromRemoteConfig()
		{
			Dictionary<string, object> remote = Json.Deserialize(googleTagManager.GetString(REMOTE_PARAMS_KEY)) as Dictionary<string, object>;
			if (remote == null)
				return;

			Dictionary<string, object> gameDesign = new Dictionary<string, object>();
			foreach (KeyValuePair<string, object> kvp in remote)
			{
				if (kvp.Key.StartsWith("gamedesign/"))
					gameDesign[kvp.Key.Substring("gamedesign/".Length)] = kvp.Value;
				else if (kvp.Key == "version")
					analytics.SetRemoteParamsVersion((int)(long)kvp.Value);
				else
					UpdateParamFromRemote(kvp.Key, kvp.Value);
			}
			RemoteGameDesign.SetParams(gameDesign);

			CommitLocalOverrides();
		}

		public void ResetGameDesignParam(string key)
		{
			RemoteGameDesign.ResetParam(key);
		}

		// Lifecycle
		// =============================================================================================================

		public void OnLongTick()
		{
			store.LongTick();
			storage.SaveAll();
		}

		/// <summary>
		/// The app may be closed after this: everything is saved and the timer notifications are
		/// scheduled.
		/// </summary>
		public void OnMaybeClosing()
		{
			storage.SaveAll();
			store.SetupNotifications();
		}

		public void ApplicationPause()
		{
			PauseGame();
		}

		public void ApplicationResume()
		{
			ResumeGame();
		}

		// Platform accounts and cloud save
		// =============================================================================================================

		public void GameServicesAccountChange()
		{
			storage.RequestCloudGameState();
		}

		/// <summary>
		/// Nothing in the framework depends on the Facebook account; the game hears of the change
		/// through PlatformServices.OnFacebookAccountUpdate.
		/// </summary>
		public void FacebookAccountChange()
		{
		}

		public void LoadGameStateFromCloud(long playtime, string data)
		{
			storage.LoadGameStateFromCloud(playtime, data);
		}

		public void CloudGameStateNotFound()
		{
			storage.CloudGameStateNotFound();
		}

		public void SetResolveCloudConflict(Action<SerializableDictionary<string, object>, SerializableDictionary<string, object>> callback)
		{
			// Kept here too, since Init hands it to the storage it creates.
			resolveCloudConflict = callback;
			if (storage != null)
				storage.SetResolveCloudConflict(callback);
		}

		/// <summary>
		/// The cloud copy wins: it becomes the saved state and the state of every object that
		/// storage holds (the same storage, analytics and metrics go on), the store starts again
		/// from it, and the game restarts.
		/// </summary>
		public void CloudConflictResolveRemote()
		{
			storage.CloudConflictResolveRemote();
			StartStore();
			platformServices.SendGameWillRestart();
			restartGame();
		}

		public void CloudConflictResolveLocal()
		{
			storage.CloudConflictResolveLocal();
		}

		/// <summary>
		/// Keeps the local state and turns cloud save off.
		/// </summary>
		public void CloudConflictResolveDisable()
		{
			settings.SetBool(GameSettings.KEY_CLOUDSAVE, false);
		}
	}
}
