/// <summary>
/// Holds build-wide settings as compile-time constants and static lookup tables: the app's identity
/// and version, endpoint addresses, keys for analytics and ad services, and leaderboard and
/// achievement ids. None of it runs logic; other code reads these members directly. A const value
/// is copied into each caller when that caller is compiled, so changing one means rebuilding its
/// users. The dictionaries map short in-game names to service ids, with separate Android and iOS
/// tables that use the same key names.
/// </summary>
public class ProjectConfig {
	
	// CDN for Asset Bundles
	public const bool 				  USE_ASSET_BUNDLES_URL 	  = true;

	/// <summary>
	/// The version folder at the end of this path is written out as literal text rather than built
	/// from APP_VERSION. Changing one of them therefore leaves the other unchanged.
	/// </summary>
	public const string 			ASSET_BUNDLES_URL			= "http://static.floyds-cdn.example/floyds/AssetBundles/1.0.8/";
	/// <summary>
	/// Analytics events and purchase records go to separate endpoints under the same base address.
	/// </summary>
	public const string 			FENTARA_URL_ANALYTICS 	= "https://api.floyds.example/analytics";
	public const string 			FENTARA_URL_PURCHASE  	= "https://api.floyds.example/purchases";

	// Analytics
	public const string 			  FLURRY_KEY_ANDROID		  = "YOUR_FLURRY_KEY_ANDROID";
	public const string 			  FLURRY_KEY_IOS			  = "YOUR_FLURRY_KEY_IOS";
	public const string 			  GOOGLE_ANALYTICS_PROPERTY   = "UA-XXXXXXXX-X";
	public const string 			  GAME_ANALYTICS_GAMEKEY	  = "YOUR_GAME_ANALYTICS_GAMEKEY";
	public const string 			  GAME_ANALYTICS_SECRETKEY	  = "YOUR_GAME_ANALYTICS_SECRETKEY";
	/// <summary>
	/// Each key here is an independent string, with no per-platform switch inside this class; code
	/// elsewhere chooses between the Android and iOS variants.
	/// </summary>
	public const string 			  UNITY_PERF_PID			  = "YOUR_UNITY_PERF_PID"; 	// Unity Performance Reporting

	// Bundle Constants
	public const string 			BUNDLE_IDENTIFIER			= "com.fentaragames.floyds";
	public const string				APP_NAME					= "floyds";
	public const string				APP_VERSION					= "1.0.8";
	public const int				APP_AB_VERSION				= 1; 							// Same Version As Front End
	/// <summary>
	/// This is an integer build counter, kept apart from the dotted version string above.
	/// </summary>
	public const int				APP_BUILDNUMBER				= 362;
	public const string				GTM_CONTAINER				= "GTM-XXXXXX";

	// Facebook
	public const string 			FB_APPID					= "YOUR_FB_APPID";
	/// <summary>
	/// This is a human-readable name, not an identifier, so it may contain spaces and punctuation.
	/// </summary>
	public const string 			FB_DISPLAYNAME				= "Floyd's Parallels";

	// App Specific
	public const string				META_DATA					= "t49DXmudUmhTEbMVkRqpkDCTjcY+2HW59d/Dt0GIkm+k5ESa+NYsE9kCyOQ4nOpQfNE5DkHhl2xTn16n9yrkzZk3vu/tKTiApCDpbCQbciArBlYny1ZNVh61p++IY/EBl2X7wjlq02Ji3frXSdgU8jGZcOqIzWAilgwPYtvDsTJuvUNpM2EHpGwJgg2pWdKtGHbi1FR4/2nNP5atQL927DVXvEw6GFgj30/paPFndhcAYNIrdCNITlJMDypwRpikHcN1FdwynxGCtK8NnMYi8HFk+pDQuIUjxONhylt7AUKgg7wspD2Q7MFHUaOkEou6Om3KA1l7V27hkUuuGjO5I7v9FjP2EaizogHorcDIqQ5CUnzFWp+ailmJ58tnP8gvt4QYWhj6";  // Obfuscated meta data

	public const string				APPSFLYER_DEVKEY			= "YOUR_APPSFLYER_DEVKEY";
	public const string 			INMOBI_ACCOUNTID			= "YOUR_INMOBI_ACCOUNTID";
	
	/// <summary>
	/// This value is the same as the Android id. The iOS id below differs from both by one letter,
	/// so a lookup by the wrong platform's id will not match.
	/// </summary>
	public const string 			MAIN_LEADERBOARD_DUMMY		= "floyds.leaderboard.main";
	public const string				MAIN_LEADERBOARD_IOS		= "floyd.leaderboard.main";
	public const string				MAIN_LEADERBOARD_ANDROID	= "floyds.leaderboard.main";
	public const string 			GOOGLE_APPID 				= "YOUR_GOOGLE_APPID";
	/// <summary>
	/// The id after "id=" repeats BUNDLE_IDENTIFIER literally, so renaming the bundle needs this
	/// string edited as well.
	/// </summary>
	public const string 			GOOGLE_PLAY_URL				= "market://details?id=com.fentaragames.floyds";
	
	// Android Specifics
	public const string 			ADCOLONY_APPID_ANDROID 		= "YOUR_ADCOLONY_APPID_ANDROID";
	/// <summary>
	/// Readonly fixes only the reference; entries can still be added or replaced at runtime.
	/// Indexing with a name that is not a key throws KeyNotFoundException, so callers with
	/// uncertain names should use TryGetValue.
	/// </summary>
	public static readonly System.Collections.Generic.Dictionary<string, string> ADCOLONY_ZONES_ANDROID = new System.Collections.Generic.Dictionary<string, string>() {
		{ "intermission", "YOUR_ADCOLONY_ZONE_ANDROID_INTERMISSION" },
		{ "gameover", 	"YOUR_ADCOLONY_ZONE_ANDROID_GAMEOVER" },
		{ "start", 		"YOUR_ADCOLONY_ZONE_ANDROID_START" },
		{ "death", 		"YOUR_ADCOLONY_ZONE_ANDROID_DEATH" },
		{ "reward_wakeup","YOUR_ADCOLONY_ZONE_ANDROID_REWARD_WAKEUP"}
	};

	public const string 			CHARTBOOST_APPID_ANDROID 	= "YOUR_CHARTBOOST_APPID_ANDROID";
	public const string 			CHARTBOOST_APPSIGNATURE_ANDROID = "YOUR_CHARTBOOST_APPSIGNATURE_ANDROID";
	public const string 			VUNGLE_APPID_ANDROID		= "YOUR_VUNGLE_APPID_ANDROID";
	/// <summary>
	/// Only the "intermission" name has an entry, so any other placement name has no id in this
	/// table.
	/// </summary>
	public static readonly System.Collections.Generic.Dictionary<string, string> INMOBI_PLACEMENTS_ANDROID = new System.Collections.Generic.Dictionary<string, string>() {
		{ "intermission", "YOUR_INMOBI_PLACEMENT_ANDROID_INTERMISSION" }
	};
	
	// iOS Specifics
	public const string 			APPLE_APPID					= "YOUR_APPLE_APPID";
	/// <summary>
	/// The store link embeds the same text as APPLE_APPID after "id", and changing one does not
	/// update the other.
	/// </summary>
	public const string 			APPLE_STORE_URL				= "https://itunes.apple.com/app/floyds-parallels/idYOUR_APPLE_APPID?ls=1&mt=8";
	
	public const string 			ADCOLONY_APPID_IOS 			= "YOUR_ADCOLONY_APPID_IOS"; 
	/// <summary>
	/// This table uses the same five keys as the Android zone table, so code can look up a zone by
	/// name and switch only the table for each platform.
	/// </summary>
	public static readonly System.Collections.Generic.Dictionary<string, string> ADCOLONY_ZONES_IOS = new System.Collections.Generic.Dictionary<string, string>() {
		{ "intermission", 	"YOUR_ADCOLONY_ZONE_IOS_INTERMISSION" },
		{ "gameover",	 	"YOUR_ADCOLONY_ZONE_IOS_GAMEOVER" },
		{ "start",		 	"YOUR_ADCOLONY_ZONE_IOS_START" },
		{ "death", 		 	"YOUR_ADCOLONY_ZONE_IOS_DEATH" },
		{ "reward_wakeup",	"YOUR_ADCOLONY_ZONE_IOS_REWARD_WAKEUP" }
	};
	public const string 			CHARTBOOST_APPID_IOS 		= "YOUR_CHARTBOOST_APPID_IOS";
	public const string 			CHARTBOOST_APPSIGNATURE_IOS = "YOUR_CHARTBOOST_APPSIGNATURE_IOS";
	public const string 			VUNGLE_APPID_IOS			= "YOUR_VUNGLE_APPID_IOS";
	public static readonly System.Collections.Generic.Dictionary<string, string> INMOBI_PLACEMENTS_IOS = new System.Collections.Generic.Dictionary<string, string>() {
		{ "intermission", "YOUR_INMOBI_PLACEMENT_IOS_INTERMISSION" }
	};

	// New Services
	public const string				GAMESRV_EVENTID_GEMS_SOURCE = "YOUR_GAMESRV_EVENTID_GEMS_SOURCE";
	/// <summary>
	/// The gems source and sink ids are a pair, one for gems gained and one for gems spent.
	/// </summary>
	public const string				GAMESRV_EVENTID_GEMS_SINK   = "YOUR_GAMESRV_EVENTID_GEMS_SINK";

	// Google Leaderboards / Achievements
	public static readonly System.Collections.Generic.Dictionary<string, string> GOOGLE_LEADERBOARDS = new System.Collections.Generic.Dictionary<string, string>() {
		{ "leaderboard_floyds.leaderboard.main",			"YOUR_LEADERBOARD_ID_MAIN" },
	};

	/// <summary>
	/// Keys are "achievement_" followed by the in-game achievement name. For example,
	/// "achievement_floyds.score2000" looks up the service id for that achievement. The leaderboard
	/// table above uses the same pattern: its "leaderboard_" prefix plus the main leaderboard id
	/// gives its one key.
	/// </summary>
	public static readonly System.Collections.Generic.Dictionary<string, string> GOOGLE_ACHIEVEMENTS = new System.Collections.Generic.Dictionary<string, string>() {
		{ "achievement_floyds.rewind3times", 				"YOUR_ACHIEVEMENT_ID_REWIND3TIMES" },
		{ "achievement_floyds.firstboss",					"YOUR_ACHIEVEMENT_ID_FIRSTBOSS" },
		{ "achievement_floyds.score2000",					"YOUR_ACHIEVEMENT_ID_SCORE2000" },
		{ "achievement_floyds.coins100",					"YOUR_ACHIEVEMENT_ID_COINS100" },
		{ "achievement_floyds.passlevel",					"YOUR_ACHIEVEMENT_ID_PASSLEVEL" },
		{ "achievement_floyds.bosskill",					"YOUR_ACHIEVEMENT_ID_BOSSKILL" },
		{ "achievement_floyds.dragonkill",					"YOUR_ACHIEVEMENT_ID_DRAGONKILL" },
		{ "achievement_floyds.floydsdiscover",				"YOUR_ACHIEVEMENT_ID_FLOYDSDISCOVER" },
		{ "achievement_floyds.shotgun1",					"YOUR_ACHIEVEMENT_ID_SHOTGUN1" },
		{ "achievement_floyds.shotgun2",					"YOUR_ACHIEVEMENT_ID_SHOTGUN2" },
		{ "achievement_floyds.seeker",						"YOUR_ACHIEVEMENT_ID_SEEKER" },
		{ "achievement_floyds.deathwall",					"YOUR_ACHIEVEMENT_ID_DEATHWALL" },
		{ "achievement_floyds.zone10",						"YOUR_ACHIEVEMENT_ID_ZONE10" },
		{ "achievement_floyds.conelover",					"YOUR_ACHIEVEMENT_ID_CONELOVER" },
		{ "achievement_floyds.noobiecollector",				"YOUR_ACHIEVEMENT_ID_NOOBIECOLLECTOR" },
		{ "achievement_floyds.silvercollector",				"YOUR_ACHIEVEMENT_ID_SILVERCOLLECTOR" },
		{ "achievement_floyds.goldencollector",				"YOUR_ACHIEVEMENT_ID_GOLDENCOLLECTOR" },
		{ "achievement_floyds.expertstickercollector",		"YOUR_ACHIEVEMENT_ID_EXPERTSTICKERCOLLECTOR" },
		{ "achievement_floyds.blobunlocked",				"YOUR_ACHIEVEMENT_ID_BLOBUNLOCKED" },
		{ "achievement_floyds.bearunlocked",				"YOUR_ACHIEVEMENT_ID_BEARUNLOCKED" },
		{ "achievement_floyds.galaxyunlocked",				"YOUR_ACHIEVEMENT_ID_GALAXYUNLOCKED" },
		{ "achievement_floyds.ghoulkilled",					"YOUR_ACHIEVEMENT_ID_GHOULKILLED" },
		{ "achievement_floyds.blobkilled",					"YOUR_ACHIEVEMENT_ID_BLOBKILLED" },
		{ "achievement_floyds.bearkilled",					"YOUR_ACHIEVEMENT_ID_BEARKILLED" },
		{ "achievement_floyds.galaxykilled",				"YOUR_ACHIEVEMENT_ID_GALAXYKILLED" },
	};
}
