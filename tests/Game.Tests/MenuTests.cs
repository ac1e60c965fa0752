using System.Collections.Generic;
using System.Reflection;
using TaldeDex;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityStandIn;
using Xunit;

public class MenuTests
{
	// J01: from the start to the main menu. The main menu's listeners run by priority, each after
	// the one before has handed on: the floyd selector (30) reveals the first floyd between a
	// listener of 35 and one of 25.
	[Fact]
	public void J01_StartsAndReachesTheMainMenu()
	{
		Isolated.Run((System.Action)(() => {
			List<string> runs = new List<string>();
			SceneManager.sceneLoaded += (scene, mode) => {
				if (scene.name == "Main") {
					Spy.Register(35, runs);
					Spy.Register(25, runs);
				}
			};
			Play.Start();
			Assert.True(Services.FullInitReady());
			Play.Until(Player.MainMenuReady);

			Assert.Equal("Main", SceneManager.GetActiveScene().name);
			Assert.Equal(new[] { "35: base hidden", "25: base awake" }, runs);
			Assert.Empty(MainMenuListeners());
		}));
	}

	// J02: the album button takes the menu to the album through the Loading scene, the album's back
	// button brings it back; the back key runs the back action a screen set.
	[Fact]
	public void J02_SwitchesSceneThroughLoadingAndHandlesTheBackKey()
	{
		Isolated.Run((System.Action)(() => {
			Play.Start();
			Play.Until(Player.MainMenuReady);
			List<string> changes = new List<string>();
			List<string> loaded = new List<string>();
			EventDispatcher.onChangeScene += changes.Add;
			SceneManager.sceneLoaded += (scene, mode) => loaded.Add(scene.name);

			Object.FindObjectOfType<ChangeSceneTo>().ChangeSceneToAlbum();
			Play.Until(() => SceneManager.GetActiveScene().name == "album");
			Play.Frames(2);
			Object.FindObjectOfType<GotoSceneExecutable>().Execute();
			Play.Until(Player.MainMenuReady);
			Assert.Equal(new[] { "album", "Main" }, changes);
			Assert.Equal(new[] { "Loading", "album", "Loading", "Main" }, loaded);

			Play.Tap("SettingsButton");
			Play.Frames(1);
			Assert.NotNull(Object.FindObjectOfType<SettingsScreen>());
			InputState.SetKey(KeyCode.Escape, true);
			Play.Frames(1);
			InputState.SetKey(KeyCode.Escape, false);
			Play.Until(() => Object.FindObjectOfType<SettingsScreen>() == null);
			Assert.Null(Services.GetInstance().GetBackKeyAction());
		}));
	}

	// J03: with the tutorial done, a later start shows the main-menu popups by priority: the daily
	// gift (40) waits for its claim while the lower listeners wait their turn, then they run.
	[Fact]
	public void J03_ShowsTheMainMenuPopupsInTurn()
	{
		string folder = Play.NewDataFolder();
		Isolated.Run((System.Action<string>)(f => {
			Play.Start(f);
			Play.Until(Player.MainMenuReady);
			Singleton<TutorialManager>.GetInstance().ReachCheckpoint("MainTutoCompleted");
			Engine.SendApplicationQuit();
		}), folder);
		Isolated.Run((System.Action<string>)(f => {
			Play.Start(f);
			Play.Until(() => Object.FindObjectOfType<DailyGiftController>() != null);
			Play.Frames(1);
			Assert.Equal(new[] { "AlbumButton", "NewGamePopUp", "PromotionsManager", "ViralPackSituationMng", "DailyGift" }, Names(MainMenuListeners()));

			Object.FindObjectOfType<DailyGiftController>().ClaimButton();
			Play.Until(() => Object.FindObjectOfType<DailyGiftController>() == null);
			Assert.Equal(new[] { "AlbumButton" }, Names(MainMenuListeners()));
		}), folder);
	}

	// A listener that notes when it runs (and whether the first floyd is revealed by then), then
	// hands on at once.
	class Spy : ISituationListener
	{
		int priority;
		List<string> runs;

		public static void Register(int priority, List<string> runs)
		{
			Spy spy = new Spy();
			spy.priority = priority;
			spy.runs = runs;
			Singleton<SituationManager>.GetInstance().RegisterListener(SituationManager.Situations.MainMenu, spy);
		}

		public void Run(SituationManager.Situations situation, System.Action<SituationManager.Situations, ISituationListener> callback)
		{
			runs.Add(priority + ": base " + (Player.Bubble(AvatarSpawner.FloydKind.Base).IsAvailable() ? "awake" : "hidden"));
			callback(situation, this);
		}

		public int GetPriority()
		{
			return priority;
		}
	}

	// The listeners still waiting for the main menu situation.
	static List<ISituationListener> MainMenuListeners()
	{
		System.Array all = (System.Array)typeof(SituationManager).GetField("listeners", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(Singleton<SituationManager>.GetInstance());
		return (List<ISituationListener>)all.GetValue((int)SituationManager.Situations.MainMenu);
	}

	static List<string> Names(List<ISituationListener> listeners)
	{
		return listeners.ConvertAll(l => l.GetType().Name);
	}
}
