/*
 * Fans each analytics call out to the services that track it. Generic events reach Google
 * Analytics and Firebase; purchases and level results also update GameMetrics; currency sinks go
 * to GameAnalytics, AppsFlyer and Facebook. Once the custom dimension callback is set, it is asked
 * again after screens, achieved levels, timer changes and remote params versions, and it receives
 * the metrics and an optional data string.
 */
using System.Collections.Generic;
using TaldeDex.Internal;
using UnityEngine;

namespace TaldeDex
{
	/// <summary>
	/// The one analytics object of the framework: it takes the game's events (IAnalytics) and the
	/// framework's (IAnalyticsDriver), sends each to the analytics drivers that track it, and
	/// keeps the game metrics it derives from them.
	/// </summary>
	public class Analytics : IAnalytics, IAnalyticsDriver
	{
		/// <summary>
		/// Drivers come from the constructor, and no method here checks them for null.
		/// </summary>
		IGoogleAnalytics googleAnalytics;
		IGameAnalytics gameAnalytics;
		IFirebase firebase;
		IAppsFlyer appsFlyer;
		IFacebookInternal facebook;
		IGameServicesInternal gameServices;
		GameMetrics gameMetrics;
		/// <summary>
		/// Null until SetCustomDimensionCallback is called; until then SendCustomDimensions does
		/// nothing.
		/// </summary>
		CustomDimensionCallback customDimensionCallback;

		public Analytics(IGoogleAnalytics googleAnalytics, IGameAnalytics gameAnalytics, IFirebase firebase, IAppsFlyer appsFlyer,
						 IFacebookInternal facebook, IGameServicesInternal gameServices, GameMetrics gameMetrics)
		{
			this.googleAnalytics = googleAnalytics;
			this.gameAnalytics = gameAnalytics;
			this.firebase = firebase;
			this.appsFlyer = appsFlyer;
			this.facebook = facebook;
			this.gameServices = gameServices;
			this.gameMetrics = gameMetrics;
		}

		// Screens
		public void EnterScreen(string name)
		{
			googleAnalytics.SendScreen(name);
			SendCustomDimensions(CustomDimensionTrigger.EnterScreen, null);
		}

		public void LogError(string logString, string stackTrace, LogType type)
		{
			// Warnings go only to GameAnalytics, as warnings. Errors, asserts and exceptions also
			// go to Google Analytics with the stack trace, and the flag is true only for
			// exceptions.
			if (type == LogType.Warning)
			{
				gameAnalytics.LogWarning(logString);
				return;
			}
			gameAnalytics.LogError(logString);
			googleAnalytics.SendException(logString + "\n" + stackTrace, type == LogType.Exception);
		}

		// Generic events
		public void SendEvent(string category, string action, string label, long value = 0)
		{
			// Passes no extra params, so Firebase gets only action, label and value.
			SendEvent(category, action, label, value, null);
		}

		public void SendEvent(string category, string action, string label, long value, Dictionary<string, string> extraParams)
		{
			googleAnalytics.SendEvent(category, action, label, value);

			// Firebase takes alternating names and values. For example, action "TryDisplay", label
			// "x" and value 0 give ["action","TryDisplay","label","x","value","0"].
			List<string> firebaseParams = new List<string> { "action", action, "label", label, "value", value.ToString() };
			if (extraParams != null)
			{
				// Extra params are appended after the three standard pairs, so a key equal to one
				// of those is sent twice.
				foreach (KeyValuePair<string, string> kvp in extraParams)
				{
					firebaseParams.Add(kvp.Key);
					firebaseParams.Add(kvp.Value);
				}
			}
			firebase.SendEvent(category, firebaseParams.ToArray());
		}

		public void RegisterPurchase(ProductListing listing, string orderId, string storeName, string itemType, string cartType, string receipt, string signature)
		{
			// The metrics are updated before the spender profile is read below, so the profile is
			// taken after this purchase is added.
			gameMetrics.AddPurchase(listing.price, itemType);

			googleAnalytics.SendPurchase(listing.sku, listing.price, listing.currency, listing.category, orderId, storeName, gameMetrics.GetSpenderProfile());
			// GameAnalytics gets the price in hundredths, truncated: 1.5 gives 150 and 2.999 gives
			// 299.
			gameAnalytics.AddBusinessEventWithCurrency(listing.currency, (int)(listing.price * 100), itemType, listing.sku, cartType, receipt, storeName, signature);
			appsFlyer.TrackPurchaseEvent(listing.price, itemType, listing.sku, listing.currency);
			facebook.LogPurchase(listing.sku, (float)listing.price, listing.currency);
		}

		// Coins
		public void SinkVirtualResource(string gemType, float amount, string itemType, string itemId)
		{
			gameAnalytics.SinkVirtualResource(gemType, amount, itemType, itemId);
			appsFlyer.TrackSpentCredits(gemType, amount, itemType, itemId);
			facebook.SpentCredits(gemType, amount, itemType, itemId);
			// Only "gems" is also counted as a game services event, with the amount truncated to
			// an int: 2.7 gems adds 2.
			if (gemType == "gems")
				gameServices.EventIncrement(ProjectConfig.GAMESRV_EVENTID_GEMS_SINK, (int)amount);
		}

		public void SourceVirtualResource(string gemType, float amount, string itemType, string itemId)
		{
			gameAnalytics.SourceVirtualResource(gemType, amount, itemType, itemId);
			// Same gems rule as SinkVirtualResource, counted under the source event id.
			if (gemType == "gems")
				gameServices.EventIncrement(ProjectConfig.GAMESRV_EVENTID_GEMS_SOURCE, (int)amount);
		}

		// Levels
		public void LevelStarted(int level)
		{
			gameAnalytics.LevelStarted(level);
		}

		public void LevelAchieved(int level, int score, bool isTutorial = false)
		{
			gameMetrics.LevelAchieved(level, score);

			gameAnalytics.LevelAchieved(level, score);
			appsFlyer.TrackLevelAchieved(level, score);
			facebook.LevelAchieved(level, score);
			SendCustomDimensions(CustomDimensionTrigger.LevelAchieved, null);
		}

		public void LevelFailed(int level, int score)
		{
			// A failed level records only the score in the metrics, while an achieved one records
			// the level as well.
			gameMetrics.ScoreAchieved(score);

			gameAnalytics.LevelFailed(level, score);
		}

		public void SetUserEmail(string email)
		{
			appsFlyer.SetUserEmail(email);
		}

		public void SetSampleRate(int sampleRate)
		{
			googleAnalytics.SetSampleRate(sampleRate);
		}

		public void SetLeftHanded(bool active)
		{
			gameMetrics.SetLeftHanded(active);
		}

		public void SetRemoteParamsVersion(int version)
		{
			SendCustomDimensions(CustomDimensionTrigger.RemoteParamsVersion, version.ToString());
		}

		public void NoMoreTimers(bool noMore)
		{
			// The timer state reaches the callback as the string "true" or "false".
			SendCustomDimensions(CustomDimensionTrigger.NoMoreTimers, noMore ? "true" : "false");
		}

		/// <summary>
		/// None of the drivers here keeps sessions, so a pause is not sent anywhere.
		/// </summary>
		public void AppPause(bool isPaused)
		{
		}

		public void SendQualityEvent(string eventName)
		{
			appsFlyer.SendQualityEvent(eventName);
		}

		// Ad network
		public void AdNetworkTryDisplay(string network)
		{
			// Each ad network event is a generic event under the category "AdNetwork", with the
			// network (or placement) as the label and value 0.
			SendEvent("AdNetwork", "TryDisplay", network);
		}

		public void AdNetworkDisplayedAd(string network)
		{
			SendEvent("AdNetwork", "DisplayedAd", network);
		}

		public void AdNetworkFailed(string network)
		{
			SendEvent("AdNetwork", "Failed", network);
		}

		public void AdNetworkNotReady(string network)
		{
			SendEvent("AdNetwork", "NotReady", network);
		}

		public void AdNetworkClickedAd(string network)
		{
			SendEvent("AdNetwork", "ClickedAd", network);
		}

		public void AdNetworkTotalFailure(string placement)
		{
			SendEvent("AdNetwork", "TotalFailure", placement);
		}

		// Custom dimensions
		public void SendCustomDimension(int index, string name, string value)
		{
			// Google Analytics identifies the dimension by index, Firebase by name.
			googleAnalytics.SetCustomDimension(index, value);
			firebase.SetCustomDimension(name, value);
		}

		/// <summary>
		/// The callback is asked for the dimensions at once (Constructor), then on every screen,
		/// level achieved, timer state and remote params version.
		/// </summary>
		public void SetCustomDimensionCallback(CustomDimensionCallback callback)
		{
			customDimensionCallback = callback;
			// The new callback is asked at once, so dimensions are sent without waiting for the
			// next trigger.
			SendCustomDimensions(CustomDimensionTrigger.Constructor, null);
		}

		void SendCustomDimensions(CustomDimensionTrigger trigger, string data)
		{
			if (customDimensionCallback != null)
				customDimensionCallback(trigger, gameMetrics, data);
		}
	}
}
