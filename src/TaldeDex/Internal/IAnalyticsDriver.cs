/*
 * Declares three internal contracts. The first is an analytics driver that takes the same screen,
 * event, level and quality calls as IAnalytics, plus error logs, purchases, virtual resource sinks
 * and sources, and session settings. The second is an ad interface with cache, readiness and play
 * calls per placement. The third is a factory that returns a new instance of each platform
 * service.
 */
using System.Collections.Generic;

namespace TaldeDex.Internal
{
	public interface IAnalyticsDriver
	{
		void EnterScreen(string name);

		void LogError(string logString, string stackTrace, UnityEngine.LogType type);

		/// <summary>
		/// Unlike IAnalytics.SendEvent, value has no default here, and extraParams carries
		/// additional string key-value pairs alongside the event.
		/// </summary>
		void SendEvent(string category, string action, string label, long value, Dictionary<string, string> extraParams);

		void RegisterPurchase(ProductListing listing, string orderId, string storeName, string itemType, string cartType, string receipt, string signature);

		// Coins
		void SinkVirtualResource(string gemType, float amount, string itemType, string itemId);

		void SourceVirtualResource(string gemType, float amount, string itemType, string itemId);

		void LevelStarted(int level);

		void LevelAchieved(int level, int score, bool isTutorial = false);

		void LevelFailed(int level, int score);

		void SetUserEmail(string email);

		void SetSampleRate(int sampleRate);

		void SetLeftHanded(bool active);

		void SetRemoteParamsVersion(int version);

		void NoMoreTimers(bool noMore);

		void AppPause(bool isPaused);

		void SendQualityEvent(string eventName);
	}

	public interface IInMobi
	{
		void Init();
		bool PlayRegularAd(string placement);
		bool PlayRewardedAd(string placement);
		void CacheRegularAd(string placement);
		void CacheRewardedAd(string placement);
		bool IsRegularAdReady(string placement);
		bool IsRewardedAdReady(string placement);
	}

	/// <summary>
	/// It has no access modifier, so it is internal to its assembly, unlike the public interfaces
	/// beside it.
	/// </summary>
	interface IPlatformFactory
	{
		IStoreImpl NewStore();
		IGoogleAnalytics NewGoogleAnalytics();
		IFirebase NewFirebase();
		IGameServicesInternal NewGameServices();
		IGameAnalytics NewGameAnalytics();
		IAdColony NewAdColony();
		IChartboost NewChartboost();
		IVungle NewVungle();
		IAppsFlyer NewAppsFlyer();
		IInMobi NewInMobi();
		IGoogleTagManager NewGoogleTagManager();
		IMediaSharePlatform NewMediaShare();
		IFacebookInternal NewFacebook();
		IHardware NewHardware();
		INotifications NewNotifications();
	}
}
