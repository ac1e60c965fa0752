/*
 * Sends analytics custom dimensions, each under a fixed slot number. A single lazily created
 * instance builds the name-to-slot table and registers SendCustomDimensions with the analytics
 * service; from then on the analytics side calls it with a trigger, and each trigger sends its own
 * set of values read from the game metrics, persistent storage, notifications or the passed data
 * string.
 */
using System.Collections.Generic;
using AssetBundles;
using TaldeDex;


public class Telemetry
{
    /// <summary>
    /// Maps each dimension name to its slot number; every name SendCustomDimensions reads has an
    /// entry, so the indexer lookups find a key.
    /// </summary>
    private Dictionary<string, int> customDimensions;

    // Indexes here represent the equivalent index in the custom dimensions panel of GA
    // To modify it follow the next steps
    //   1 - Go to Google Analytics web page and select "Telemetry"
    //   2 - Go to "Admin/Custom Dimensions"
    //   3 - Modify it with the matching index
    private const string CD_SPENDERPROFILE = "SpenderProfile";
    private const string CD_LEVELREACHED = "LevelReached";
    private const string CD_LEFTHANDED = "LeftHanded";
    private const string CD_PARAMSVERSION = "ParamsVersion";
    private const string CD_NOMORETIMERS = "NoMoreTimers";
    private const string CD_FEATURESBOUGHT = "FeaturesBought";
    private const string CD_BESTSCORE = "BestScore";
    private const string CD_FEATURESUNLOCKED = "FeaturesUnlocked";
    private const string CD_NOTIFACTIVE = "NotifActive";
    private const string CD_FBFRIENDCOUNT = "FBFriendCound";
    private const string CD_ABTESTINGVERSION = "AbTestingVersion";
    private const string CD_BUNDLE_VARIANT = "BundleVariant";
	private const string CD_FACEBOOKLOGIN = "FacebookLogin";
	private const string CD_FISRTPLAY = "FirstPlay";
	private const string CD_STICKERSPASTE = "StickersPaste";
	private const string CD_REPEATEDSTICKERS = "RepeatedStickers";

    private static Telemetry instance;
    private Telemetry()
    {
        customDimensions = new Dictionary<string, int> {
            {CD_SPENDERPROFILE, 1},
            {CD_LEVELREACHED, 2},
            {CD_LEFTHANDED, 3},
            {CD_PARAMSVERSION, 5},
            {CD_NOMORETIMERS, 6},
            {CD_FEATURESBOUGHT, 7},
            {CD_BESTSCORE, 8},
            {CD_FEATURESUNLOCKED, 9},
            {CD_NOTIFACTIVE, 10},
            {CD_FBFRIENDCOUNT, 11},
            {CD_ABTESTINGVERSION, 12},
            {CD_BUNDLE_VARIANT, 13},
			{CD_FACEBOOKLOGIN, 14},
			{CD_FISRTPLAY, 15},
			{CD_STICKERSPASTE, 16},
			{CD_REPEATEDSTICKERS, 17},
        };
        // Registration happens once per instance, so calling GetInstance again does not register a
        // second time.
        Services.GetInstance().GetAnalytics().SetCustomDimensionCallback(SendCustomDimensions);
    }
    /// <summary>
    /// Creates the instance on first call; that first call is what registers the callback.
    /// </summary>
    public static Telemetry GetInstance()
    {
        if (instance == null)
        {
            instance = new Telemetry();
        }
        return instance;
    }
        
    /// <summary>
    /// Called through the registered delegate, so data is whatever the caller passes; it is only
    /// read for NoMoreTimers and RemoteParamsVersion.
    /// </summary>
    private void SendCustomDimensions(CustomDimensionTrigger trigger, IGameMetrics gameMetrics, string data = null)
    {
        IAnalytics analytics = Services.GetInstance().GetAnalytics();

        switch (trigger)
        {
            // On startup NoMoreTimers is reported as "false" until a NoMoreTimers trigger sends a
            // new value.
            case CustomDimensionTrigger.Constructor:
                analytics.SendCustomDimension(customDimensions[CD_NOMORETIMERS],     CD_NOMORETIMERS,     "false");
                analytics.SendCustomDimension(customDimensions[CD_LEVELREACHED],   CD_LEVELREACHED,     gameMetrics.GetMaxLevelReached());

                int abVersion = Services.GetInstance().GetPersistentStorage().GetSavedABVersion();
                if (abVersion > 0)
                {
                    // Turns the saved number into a letter: 1 gives "A", 3 gives "C"; zero or
                    // below sends nothing.
                    string abVersionStr = ((char)('A' + abVersion - 1)).ToString();
                    analytics.SendCustomDimension(customDimensions[CD_ABTESTINGVERSION], CD_ABTESTINGVERSION, abVersionStr);
                }

                break;
            // Each time a screen is entered, the full player profile is sent again.
            case CustomDimensionTrigger.EnterScreen:
                INotifications notifications = Services.GetInstance().GetNotifications();

				analytics.SendCustomDimension(customDimensions[CD_LEFTHANDED],CD_LEFTHANDED,                     gameMetrics.IsLeftHanded() ? "true" : "false");
				analytics.SendCustomDimension(customDimensions[CD_FEATURESBOUGHT],               CD_FEATURESBOUGHT,  gameMetrics.GetFeaturesBought().ToString());
				analytics.SendCustomDimension(customDimensions[CD_BESTSCORE],                    CD_BESTSCORE,       gameMetrics.GetMaxScoreAchieved().ToString());
				analytics.SendCustomDimension(customDimensions[CD_FBFRIENDCOUNT],                CD_FBFRIENDCOUNT,   gameMetrics.GetFacebookFriends().ToString());
				// True only when notifications are both enabled on the service and active in the
				// game metrics.
				analytics.SendCustomDimension(customDimensions[CD_NOTIFACTIVE],                  CD_NOTIFACTIVE,     (notifications.IsNotificationsEnabled() && gameMetrics.AreNotificationsActive()) ? "true" : "false");
                analytics.SendCustomDimension(customDimensions[CD_FEATURESUNLOCKED],             CD_FEATURESUNLOCKED,gameMetrics.GetFeaturesUnlocked());
				analytics.SendCustomDimension(customDimensions[CD_FACEBOOKLOGIN],                CD_FACEBOOKLOGIN,   gameMetrics.IsFacebookLogin() ? "true" : "false");
				analytics.SendCustomDimension(customDimensions[CD_FISRTPLAY],                    CD_FISRTPLAY,       gameMetrics.IsFirstPlay() ? "true" : "false");
				analytics.SendCustomDimension(customDimensions[CD_STICKERSPASTE],                CD_STICKERSPASTE,   gameMetrics.GetIntVariable("PastedStickers").ToString());
				analytics.SendCustomDimension(customDimensions[CD_REPEATEDSTICKERS],             CD_REPEATEDSTICKERS,gameMetrics.GetIntVariable(CD_REPEATEDSTICKERS).ToString());
                // Only the first active asset bundle variant is sent, and none when the list is
                // empty.
                if (AssetBundleManager.ActiveVariants.Length > 0)
                {
                    analytics.SendCustomDimension(customDimensions[CD_BUNDLE_VARIANT], CD_BUNDLE_VARIANT, AssetBundleManager.ActiveVariants[0]);
                }
                break;
            case CustomDimensionTrigger.LevelAchieved:
                analytics.SendCustomDimension(customDimensions[CD_LEVELREACHED], CD_LEVELREACHED, gameMetrics.GetMaxLevelReached());
                break;
            case CustomDimensionTrigger.NoMoreTimers:
                // Both data-driven triggers send the caller's string unchanged.
                analytics.SendCustomDimension(customDimensions[CD_NOMORETIMERS], CD_NOMORETIMERS, data);
                break;
            case CustomDimensionTrigger.RemoteParamsVersion:
                analytics.SendCustomDimension(customDimensions[CD_PARAMSVERSION], CD_PARAMSVERSION, data);
                break;
        }
    }
}
