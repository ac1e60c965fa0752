// The start's scene builders: "Loading", "Main" and "album", in their plainest form (see Wiring).
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

public static partial class Scenes
{
	/// <summary>
	/// Matches Build's "Loading" case, which makes the services object, the canvas and the loader
	/// roots.
	/// </summary>
	public const string First = "Loading";

	// UIWidgetMaker's screen prefabs: field -> the screen's components.
	static readonly Dictionary<string, Type[]> screens = new Dictionary<string, Type[]> {
		{ "dialogScreen", new[] { typeof(DialogController), typeof(ScreenController) } },
		{ "inputDialog", new[] { typeof(DialogController), typeof(ScreenController) } },
		{ "dailyGiftScreen", new[] { typeof(DailyGiftController), typeof(ScreenController) } },
		{ "newGameScreen", new[] { typeof(ScreenController) } },
		{ "subscriptionRewardScreen", new[] { typeof(SubscriptionDailyGiftScreen) } },
		{ "waitingScreen", new Type[0] },
		{ "gameoverScreen", new[] { typeof(GameOverScreen) } },
		{ "pauseScreen", new[] { typeof(PauseScreen) } },
		{ "resolveCloudConflictScreen", new[] { typeof(ResolveConflictScreen), typeof(ScreenController) } },
		{ "shopScreen", new[] { typeof(ShopScreen), typeof(ScreenController), typeof(Animator), typeof(OpenPopupEventOnEnabled) } },
		{ "settingsScreen", new[] { typeof(SettingsScreen), typeof(SfxCheckbox), typeof(Credits), typeof(FeedbackBtn), typeof(DiscordBtn), typeof(MoreGamesBtn) } },
		{ "rewardScreen", new[] { typeof(RewardScreen) } },
		{ "leaderboardScreen", new[] { typeof(LeaderboardScreen), typeof(OpenLeaderboardCenter), typeof(OpenAchievements), typeof(SignInGameCenterStates) } },
		{ "lvlTransitionScreen", new[] { typeof(Animator), typeof(EndLevelTransition) } },
		{ "lockingPanel", new Type[0] },
		{ "scoreList", new[] { typeof(ScoreList), typeof(LeaderboardTabGC), typeof(LeaderboardTabFB) } },
		{ "progressBar", new[] { typeof(ProgressBarToBoss) } },
		{ "bossBeated", new Type[0] },
		{ "shareScreen", new[] { typeof(Animator), typeof(ShareScreen), typeof(ScreenController) } },
		{ "ginderScreen", new[] { typeof(GinderScreenLogic), typeof(ScreenController) } },
		{ "missionsScreen", new[] { typeof(MissionsScreen), typeof(ScreenController) } },
		{ "openPacksScreen", new[] { typeof(Animator), typeof(StickerEyeCandyOpenerScreen), typeof(StickerBuyScreen) } },
		{ "groupCompletedScreen", new[] { typeof(GroupCompletedScreenLogic), typeof(ScreenController) } },
		{ "newStickerScreen", new[] { typeof(NewStickerScreenLogic) } },
		{ "xpItems", new[] { typeof(UiXpItemsController) } },
		{ "currencyUiItem", new[] { typeof(UiCurrencyItemsController) } },
		{ "levelUpScreen", new[] { typeof(LevelUpScreen) } },
		{ "openedPacksScreen", new[] { typeof(OpenPacksScreen) } },
		{ "sceneTransitionPrevScreen", new[] { typeof(PreSceneTransitionScreen) } },
		{ "sceneTransitionScreen", new[] { typeof(SceneTransitionLoading) } },
		{ "sceneTransitionPostScreen", new[] { typeof(LifeTime) } },
		{ "bundleBlobPromotionScreen", new[] { typeof(BlobBossPromotionScreen) } },
		{ "bundleAPromotionScreen", new[] { typeof(PromoBundleScreen), typeof(Animator) } },
		{ "bundleBPromotionScreen", new[] { typeof(PromoBundleScreen), typeof(Animator) } },
		{ "unlockFloydSlotsScreen", new[] { typeof(UnlockFloydSlotsScreen) } },
		{ "unlockFreePackScreen", new[] { typeof(UnlockFreePackScreen) } },
		{ "worldSelectorScreen", new[] { typeof(WorldSelectorScreen) } },
		{ "worldProgressionScreen", new[] { typeof(WorldProgressionScreen) } },
		{ "upgradeScreen", new[] { typeof(UpgradeScreen), typeof(AnalyticsScreen) } },
		{ "shareGameScreen", new[] { typeof(ShareGameScreen) } },
		{ "viralPackScreen", new[] { typeof(ViralPackScreen) } },
		{ "invitedViralPackScreen", new[] { typeof(ViralPackScreen) } },
	};

	/// <summary>
	/// Precondition: cloneName must be at least as long as "(Clone)", or Substring throws. Only the
	/// length is cut, not checked, so "pauseScreen(Clone)" becomes "pauseScreen" and is a screen.
	/// </summary>
	public static bool IsScreen(string cloneName)
	{
		return screens.ContainsKey(cloneName.Substring(0, cloneName.Length - "(Clone)".Length));
	}

	// The engine's scene builder.
	public static void Build(string scene)
	{
		// Clears the previous scene's shared objects and field choices, so every wiring call below
		// must come after it. Every wiring call must also come before any Root or UiPrefab, whose
		// fill reads the choices.
		Wiring.BeginScene();
		MenuWiring();
		RunWiring();
		AlbumWiring();
		EconomyWiring();
		MetaWiring();
		// An unknown name only logs an error: no root is made or woken.
		switch (scene) {
		case "Loading":
			// All four roots are made inactive and filled first, then woken in argument order. By
			// the time any Awake runs, every root's fields already point at the others'
			// components.
			Activate(Services(), Canvas(), Wiring.Root("Loading", typeof(Loading)), Wiring.Root("SaveDataConflictHandler", typeof(SaveDataConflictHandler)));
			break;
		case "Main":
			MainScene();
			break;
		case "album":
			Album();
			break;
		default:
			Debug.LogError("No scene named " + scene);
			break;
		}
	}

	// Scenes.Main.cs and Scenes.Album.cs. (Not "Main": a static void Main() is a program entry point.)
	static partial void MainScene();
	static partial void Album();

	// Each part's field choices (Wiring.Set), registered before any object of any scene is made,
	// screens included.
	static partial void MenuWiring();
	/// <summary>
	/// If no part gives a body for one of these, its call in Build does nothing.
	/// </summary>
	static partial void RunWiring();
	static partial void AlbumWiring();
	static partial void EconomyWiring();
	static partial void MetaWiring();

	/// <summary>
	/// The single place where Build's roots go active.
	/// </summary>
	static void Activate(params GameObject[] roots)
	{
		Wiring.Activate(roots);
	}

	// The services object every scene holds; a second copy removes itself on Awake. The first stays
	// for good, and with it the engine's animation events (see AnimationEvents).
	static GameObject Services()
	{
		// Made at depth 0, so each of these components is stored as the scene's object of its
		// type. Later fields of those types in the canvas or loader get these same instances.
		return Wiring.Root("PlatformServices", typeof(QualitySelector), typeof(TaldeDex.PlatformServices), typeof(LocalOverrideParams), typeof(AnimationEvents), typeof(PersistentSettings));
	}

	// The UI canvas: UIWidgetMaker with its groups (one per Order) and its screen prefabs.
	static GameObject Canvas()
	{
		// The UI camera renders the canvas; off until UIWidgetMaker.SwitchUICamera turns it on.
		GameObject canvas = Wiring.Root("Canvas", typeof(Camera), typeof(Canvas), typeof(UnityEngine.UI.CanvasScaler), typeof(UIWidgetMaker));
		// Off here and only turned on by UIWidgetMaker.SwitchUICamera.
		canvas.GetComponent<Camera>().enabled = false;
		UIWidgetMaker maker = canvas.GetComponent<UIWidgetMaker>();
		// Each private field of UIWidgetMaker whose type is WidgetUI is treated as one screen slot
		// and keyed by its field name.
		Type widget = typeof(UIWidgetMaker).GetNestedType("WidgetUI");
		foreach (FieldInfo f in typeof(UIWidgetMaker).GetFields(BindingFlags.Instance | BindingFlags.NonPublic)) {
			if (f.FieldType == widget) {
				object w = f.GetValue(maker);
				// Every WidgetUI field name must be a key in screens, or this lookup throws
				// KeyNotFoundException and the canvas is not built.
				GameObject prefab = Wiring.UiPrefab(f.Name, screens[f.Name]);
				widget.GetField("prefab").SetValue(w, prefab);
				// Writes w back into the field. If WidgetUI is a value type, GetValue returned a
				// boxed copy, so the prefab reaches maker only through this write.
				f.SetValue(maker, w);
				// Only the settings screen carries Credits, so only its prefab gets the speed
				// slider.
				if (prefab.GetComponent<Credits>() != null) {
					CreditsSpeed(prefab.GetComponent<Credits>());
				}
			}
		}
		// Builds one group per Order value, indexed by the cast (Order)i. This assumes the enum's
		// values run 0 to count-1. For example, an enum with three values yields groups 0, 1 and
		// 2, each named after its value.
		int count = Enum.GetValues(typeof(UIWidgetMaker.Order)).Length;
		Transform[] groups = new Transform[count];
		for (int i = 0; i < count; i++) {
			GameObject g = new GameObject(((UIWidgetMaker.Order)i).ToString(), typeof(RectTransform));
			// The false argument keeps each group's local layout as made instead of adjusting it
			// to keep its world position.
			g.transform.SetParent(canvas.transform, false);
			groups[i] = g.transform;
		}
		// The groups field is private, so it is set by reflection like the screen slots above.
		typeof(UIWidgetMaker).GetField("groups", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(maker, groups);
		return canvas;
	}
}
