using System.Collections.Generic;
using System.Linq;
using TaldeDex;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityStandIn;
using Xunit;
using Object = UnityEngine.Object;

public class MetaTests
{
	// J31: the settings screen's sfx checkbox and the music flag flip, and both persist; a restart
	// pushes the saved flags to the sound engine.
	[Fact]
	public void J31_SfxAndMusicFlagsFlipAndPersist()
	{
		string folder = Play.NewDataFolder();
		Isolated.Run((System.Action<string>)(f => {
			Play.MainMenu(f);
			Play.Tap("SettingsButton");
			Play.Frames(1);
			Toggle toggle = Object.FindObjectOfType<SfxCheckbox>().GetComponentInChildren<Toggle>();
			Assert.True(toggle.isOn);
			Click(toggle.gameObject);
			Assert.False(PersistentSettings.GetSfx());
			PersistentSettings.SetMusic(false);
			// The back key closes the screen.
			PressBack();
			Play.Until(() => Object.FindObjectOfType<SettingsScreen>() == null);
			Engine.SendApplicationQuit();
		}), folder);
		Isolated.Run((System.Action<string>)(f => {
			Play.MainMenu(f);
			Assert.False(PersistentSettings.GetMusic());
			Assert.Equal("off", AkSoundEngine.States["enable_sfx"]);
			Assert.Equal("off", AkSoundEngine.States["enable_music"]);
			Play.Tap("SettingsButton");
			Play.Frames(1);
			Assert.False(Object.FindObjectOfType<SfxCheckbox>().GetComponentInChildren<Toggle>().isOn);
		}), folder);
	}

	// J32: the menu's viral button opens the share screen, which finds no credits (Branch has none
	// here); sharing makes no link and closes it, and the viral-pack listener gives no packs. The
	// album offers the share screen after a paste.
	[Fact]
	public void J32_SharingMakesNoLinkAndGivesNoCreditsOrPacks()
	{
		Isolated.Run((System.Action)(() => {
			Play.MainMenu(null);
			int coins = Services.GetInstance().GetStore().GetVCCount("coins");
			Object.FindObjectOfType<ViralButton>().ShowViralShare();
			Play.Frames(1);
			ShareGameScreen share = Object.FindObjectOfType<ShareGameScreen>();
			Assert.Equal("0", share.transform.Find("allInvitedFriendLabel").GetComponent<Text>().text);
			share.ShareGame();
			Play.Until(() => Object.FindObjectOfType<ShareGameScreen>() == null);
			Assert.Equal(coins, Services.GetInstance().GetStore().GetVCCount("coins"));

			Singleton<TutorialManager>.GetInstance().ReachCheckpoint("MainTutoCompleted");
			bool done = false;
			((ISituationListener)Singleton<ViralPackSituationMng>.GetInstance()).Run(SituationManager.Situations.MainMenu, (s, l) => done = true);
			Play.Frames(1);
			Assert.True(done);
			Assert.Null(Object.FindObjectOfType<ViralPackScreen>());

			StickerManager stickers = Singleton<StickerManager>.GetInstance();
			stickers.GainStickers(stickers.GetStickerFromId("dirty_common_1"), 1);
			Object.FindObjectOfType<AlbumButton>().GetComponent<ChangeSceneTo>().ChangeSceneToAlbum();
			Play.Until(() => Object.FindObjectOfType<NewStickerScreenLogic>() != null);
			Play.Frames(1);
			Object.FindObjectOfType<NewStickerScreenLogic>().FirstButton();
			Play.Until(() => Object.FindObjectOfType<ShareGameScreen>() != null);
		}));
	}

	// J33: the menu's replay-feed button reports the feed used (the feed itself is unsupported here).
	// Past the tutorial, a run that ends (the player killed, the countdown run out) brings the
	// game-over screen, whose replay buttons show once its clip has opened the blind pack; replay
	// and sharing are unsupported here and their flows end without error.
	[Fact]
	public void J33_ReplayFlowsEndWithoutError()
	{
		Isolated.Run((System.Action)(() => {
			Play.MainMenu(null);
			bool used = false;
			EventDispatcher.onEveryPlayUsed += () => used = true;
			Play.Tap("EveryplayButton");
			Assert.True(used);
			LevelGenerator generator = Object.FindObjectOfType<LevelGenerator>();
			generator.GetMemento().completedFixedLevels = generator.GetFixedLevels().Length;
			EventDispatcher.NewLevel();
			Play.Until(() => !Singleton<LevelInfo>.GetInstance().InTutorial() && !Singleton<LevelInfo>.GetInstance().IsGeneratingLevel());
			Singleton<FloydSelector>.GetInstance().SelectCurrent();
			Play.Until(() => Avatar.GetInputControlledAvatar() != null);
			Play.Frames(1);
			Avatar.GetInputControlledAvatar().OnDamage(1f, null);
			SelectionTimer countdown = Singleton<FloydSelector>.GetInstance().selectionTimer;
			Play.Until(() => countdown.gameObject.activeInHierarchy);
			Play.Frames(1);
			for (int i = 0; i < 10; i++) {
				countdown.DecreaseSecond();
			}
			EveryPlayButtons buttons = null;
			Play.Until(() => (buttons = Object.FindObjectOfType<EveryPlayButtons>()) != null);
			Assert.NotNull(buttons.GetComponentInParent<GameOverScreen>());
			buttons.PlayReplay();
			buttons.ShareReplay();
		}));
	}

	// J34: after three sessions, a sticker pasted in the album (tutorial done) brings the rate
	// dialog, its buttons localized; Ok asks the store for a review; the session count and the
	// next request are saved.
	[Fact]
	public void J34_RateDialogAfterThreeSessionsSavesItsCounters()
	{
		string folder = Play.NewDataFolder();
		for (int session = 1; session <= 2; session++) {
			Isolated.Run((System.Action<string, int>)((f, n) => {
				Play.StartInAlbum(f);
				if (n == 2) {
					// The tutorial is done, and a sticker waits to be pasted in the next session.
					Singleton<TutorialManager>.GetInstance().ReachCheckpoint("MainTutoCompleted");
					StickerManager stickers = Singleton<StickerManager>.GetInstance();
					stickers.GainStickers(stickers.GetStickerFromId("dirty_common_1"), 1);
				}
				Engine.SendApplicationQuit();
			}), folder, session);
		}
		Isolated.Run((System.Action<string>)(f => {
			Play.StartInAlbum(f);
			Play.Until(() => Object.FindObjectOfType<NewStickerScreenLogic>() != null);
			Object.FindObjectOfType<NewStickerScreenLogic>().FirstButton();
			Play.Until(() => Object.FindObjectOfType<DialogController>() != null);
			Assert.True(Singleton<ReviewRequester>.GetInstance().WasShown());
			DialogController dialog = Object.FindObjectOfType<DialogController>();
			Text okLabel = (Text)typeof(DialogController).GetField("okButtonText", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).GetValue(dialog);
			Assert.Equal("Yes", okLabel.text);
			dialog.OkDialog();
			Play.Until(() => Object.FindObjectOfType<DialogController>() == null);
			IPersistentStorage storage = Services.GetInstance().GetPersistentStorage();
			storage.SaveAll();
			ReviewRequester.Memento saved = storage.Load<ReviewRequester.Memento>(ReviewRequester.SAVE_KEY);
			Assert.Equal(3, saved.gameSession);
			Assert.True(saved.nextRequest > TimeKeeper.Now().AddDays(6).Ticks);
		}), folder);
	}

	// J37: screens (a dynamic analytics screen pushed and popped) and game events reach the
	// analytics drivers, with Telemetry's custom dimensions, and analytics keeps its metrics. The
	// album is reported.
	[Fact]
	public void J37_ScreensAndEventsReachTheAnalyticsDrivers()
	{
		Isolated.Run((System.Action)(() => {
			Play.MainMenu(null);
			RecordingGoogleAnalytics driver = new RecordingGoogleAnalytics();
			typeof(Analytics).GetField("googleAnalytics", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic)
				.SetValue(Services.GetInstance().GetAnalytics(), driver);

			Singleton<UIWidgetMaker>.GetInstance().MakeUpgradeScreen(null, "UpgradeFloyd");
			Play.Frames(1);
			Assert.Equal("UpgradeFloyd", driver.Screens[driver.Screens.Count - 1]);
			// FeaturesUnlocked (9): the floyd timers GamePlayAnalytics found active, base only.
			Assert.Contains("9=1:0:0:0:0:0", driver.Dimensions);
			Object.FindObjectOfType<UpgradeScreen>().Destroy();
			Play.Until(() => Object.FindObjectOfType<UpgradeScreen>() == null);
			Assert.Equal("MainMenu", driver.Screens[driver.Screens.Count - 1]);

			EveryplayManager.Metadata score = new EveryplayManager.Metadata();
			score.level = 4;
			score.score = 1500;
			score.zoneNumber = 4;
			EventDispatcher.ShowScoreDone(score);
			Assert.Contains("Progress/LevelAchievedName/GameLevel00004/1500", driver.Events);
			Assert.Contains("2=4", driver.Dimensions);
			Assert.Equal(1500, Services.GetInstance().GetGameMetrics().GetMaxScoreAchieved());

			Object.FindObjectOfType<AlbumButton>().GetComponent<ChangeSceneTo>().ChangeSceneToAlbum();
			Play.Until(() => SceneManager.GetActiveScene().name == "album");
			Play.Frames(2);
			Assert.Equal("Album", driver.Screens[driver.Screens.Count - 1]);
		}));
	}

	// J42: the settings screen rolls the credits, a line for each line of the credits text, shown
	// whole; its slider speeds the roll up, and its link buttons open their addresses.
	[Fact]
	public void J42_CreditLinesMadeAndLinksOpened()
	{
		Isolated.Run((System.Action)(() => {
			Play.MainMenu(null);
			Play.Tap("SettingsButton");
			Play.Frames(1);
			SettingsScreen settings = Object.FindObjectOfType<SettingsScreen>();
			Play.Until(() => settings.GetComponentsInChildren<CreditsLine>().Length == 5);
			Assert.Equal(new[] { "", "", "A game by Example Studio", "CREDITS", "Thanks for playing!" },
				settings.GetComponentsInChildren<CreditsLine>().Select(line => line.GetComponent<Text>().text).OrderBy(text => text));
			CreditsLine shown = settings.GetComponentInChildren<CreditsLine>();
			Assert.Equal(Vector3.one, shown.transform.localScale);
			Assert.Equal(1f, shown.GetComponent<Text>().color.a);
			// The slider speeds the roll up.
			settings.GetComponentInChildren<Slider>().value = 4f;
			Assert.Equal(4f, settings.GetComponent<Credits>().TimeScaler);

			System.IO.TextWriter console = System.Console.Out;
			System.IO.StringWriter log = new System.IO.StringWriter();
			System.Console.SetOut(log);
			try {
				settings.GetComponent<FeedbackBtn>().GoToFeedbackWeb();
				settings.GetComponent<DiscordBtn>().OnDiscordButton();
				settings.GetComponent<MoreGamesBtn>().OnMoreGamesButton();
			} finally {
				System.Console.SetOut(console);
			}
			Assert.Contains("OpenURL: http://www.studio.example/feedback/", log.ToString());
			Assert.Contains("OpenURL: https://discordapp.com/invite/example-community", log.ToString());
			Assert.Contains("OpenURL: market://dev?id=Example%20Studio", log.ToString());
		}));
	}

	// ---- helpers ----

	// An analytics driver that keeps what reaches it, in place of the null one.
	class RecordingGoogleAnalytics : TaldeDex.Internal.IGoogleAnalytics
	{
		public readonly List<string> Screens = new List<string>();
		public readonly List<string> Events = new List<string>();
		public readonly List<string> Dimensions = new List<string>();

		public void SendScreen(string name) { Screens.Add(name); }
		public void SendException(string description, bool isFatal) { }
		public void SetCustomDimension(int index, string value) { Dimensions.Add(index + "=" + value); }
		public void SendEvent(string category, string action, string label, long value) { Events.Add(category + "/" + action + "/" + label + "/" + value); }
		public void SendPurchase(string sku, double price, string currency, string category, string orderId, string storeName, string spenderProfile) { }
		public void SetSampleRate(int sampleRate) { }
	}
	static void Click(GameObject target)
	{
		ExecuteEvents.Execute(target, new PointerEventData(null), ExecuteEvents.pointerClickHandler);
	}

	static void PressBack()
	{
		InputState.SetKey(KeyCode.Escape, true);
		Play.Frames(1);
		InputState.SetKey(KeyCode.Escape, false);
	}
}
