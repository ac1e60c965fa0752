using System.Collections.Generic;
using System.Reflection;
using TaldeDex;
using TaldeDex.Internal;
using UnityEngine;
using UnityEngine.UI;
using UnityStandIn;
using Xunit;
using Object = UnityEngine.Object;

public class RunMetaTests
{
	// J11: a death with every floyd slot of the zone used offers more slots. With no store products
	// listed the offer cancels at once and the game is over; with them listed, buying one slot
	// waits for the platform, whose purchase callback unlocks the slot and the run goes on.
	[Fact]
	public void J11_ContinuesByBuyingFloydSlots()
	{
		Isolated.Run((System.Action)(() => {
			Play.StartRun();
			List<string> events = SlotEvents();
			DieWithEverySlotUsed();
			Assert.Equal(new[] { "game over" }, events);
			Assert.Null(Object.FindObjectOfType<UnlockFloydSlotsScreen>());
		}));
		Isolated.Run((System.Action)(() => {
			Play.StartRun();
			List<string> events = SlotEvents();
			Play.Listing("floyds.inapp.avatar_slot_1_1");
			DieWithEverySlotUsed();
			UnlockFloydSlotsScreen screen = Object.FindObjectOfType<UnlockFloydSlotsScreen>();
			Assert.NotNull(screen);
			Assert.Equal(0f, Time.timeScale);

			screen.BuyOneSlot();
			Play.Frames(2);
			Assert.Empty(events);
			Play.Pay("floyds.inapp.avatar_slot_1_1");
			Assert.Equal(new[] { "rewind", "unlocked 1" }, events);
			Assert.True(Services.GetInstance().GetStore().IsFeatureActive("avatar_slot_1_1"));
			Assert.True(Singleton<AvatarSpawner>.GetInstance().AbleToSpawn());
			Play.Until(() => screen == null);
			Assert.NotEqual(0f, Time.timeScale);
		}));
	}

	// J12: past the tutorial, when the death timer reaches its last seconds the extra-time button
	// shows; buying it spends plutonium and its pickup adds seconds to the timer.
	[Fact]
	public void J12_BuysExtraTime()
	{
		Isolated.Run((System.Action<string>)(f => {
			Play.Start(f);
			Play.Until(Player.MainMenuReady);
			IStore store = Services.GetInstance().GetStore();
			store.AddVC("gems", 15, "test");
			PlayInTheWorldShown();
			Assert.False(Singleton<LevelInfo>.GetInstance().InTutorial());
			DeathTimer timer = Singleton<DeathTimer>.GetInstance();
			List<int> critical = new List<int>();
			EventDispatcher.onDeathTimerCritical += critical.Add;
			Play.Until(() => critical.Count > 0);
			Assert.Equal(DeathTimer.CRITICAL_TIME, timer.GetTimeLeft());

			Object.FindObjectOfType<BuyExtraTime>().Buy();
			Play.Frames(2);
			Assert.Equal(5, store.GetVCCount("gems"));
			Assert.Equal(DeathTimer.CRITICAL_TIME + 5, timer.GetTimeLeft());
		}), PastTheTutorial());
	}

	// J15: a run's score raises the best score shown; the zone's end and the game over keep it, and
	// the next start shows it. The leaderboard screen lists the player's best with the scores the
	// platform sends; game services are not signed in here, so their buttons only ask for sign-in.
	[Fact]
	public void J15_BestScoreAndLeaderboards()
	{
		string folder = Play.NewDataFolder();
		Isolated.Run((System.Action<string>)(f => {
			Play.StartRun(f);
			EventDispatcher.ScoreGained(150);
			Assert.Equal("150", BestScoreLabel());
			EventDispatcher.NewLevel();
			DieWithEverySlotUsed();
			Engine.SendApplicationQuit();
		}), folder);
		Isolated.Run((System.Action<string>)(f => {
			Play.Start(f);
			Play.Until(Player.MainMenuReady);
			Assert.Equal("150", BestScoreLabel());
			EventDispatcher.ScoreGained(100);
			Assert.Equal("150", BestScoreLabel());
			Assert.Equal(150, Singleton<GamePlayStats>.GetInstance().AllTimeBestScore);

			Play.Tap("LeaderboardButton");
			Play.Frames(2);
			LeaderboardScreen screen = Object.FindObjectOfType<LeaderboardScreen>();
			Assert.StartsWith("150 ", screen.ScoreList.marquesineLabel.text);
			Play.Native("SendLeaderboardScores", "{\"leaderboard\":\"floyd.leaderboard.main\",\"scores\":[{\"rank\":1,\"name\":\"Ana\",\"score\":900},{\"rank\":2,\"name\":\"Bo\",\"score\":120}]}");
			Play.Frames(1);
			Assert.Equal(new[] { "Ana 900", "You 150", "Bo 120" }, Rows(screen.ScoreList));

			IGameServices services = Services.GetInstance().GetGameServices();
			SignInGameCenterStates signIn = screen.GetComponent<SignInGameCenterStates>();
			signIn.OnClickSignIn();
			screen.GetComponent<OpenLeaderboardCenter>().Open();
			screen.GetComponent<OpenAchievements>().Open();
			Assert.False(services.IsSignedIn());
			Assert.True(Field<GameObject>(signIn, "signInRoot").activeSelf);
			Assert.False(Field<GameObject>(signIn, "signOutRoot").activeSelf);
			screen.Destroy();
			Play.Frames(1);
			Assert.Null(Object.FindObjectOfType<ScoreList>());
		}), folder);
	}

	// J16: a death outside the tutorial spends a round of the floyd's timer, which comes back after
	// its cooldown. With its last round spent the floyd sleeps (J22: a level-up wakes every floyd).
	[Fact]
	public void J16_FloydRunsSleepAndWakeUp()
	{
		Isolated.Run((System.Action<string>)(f => {
			Play.Start(f);
			Play.Until(Player.MainMenuReady);
			FloydSelection bubble = Singleton<FloydSelector>.GetInstance().currentSelected;
			GameTimer timer = (GameTimer)bubble.timer;
			int max = timer.MaxRounds(false);
			Assert.Equal(max, timer.RemainingRounds());

			int died = 0;
			EventDispatcher.onPlayerDie += () => died++;
			PlayInTheWorldShown().OnDamage(1f, null);
			Play.Until(() => died == 1);
			Assert.Equal(max - 1, timer.RemainingRounds());
			Play.Until(Player.MainMenuReady);
			timer.cooldownStartTicks -= timer.cooldown * System.TimeSpan.TicksPerSecond;
			Assert.Equal(max, timer.RemainingRounds());

			while (timer.HaveRounds()) {
				timer.ConsumeRound();
			}
			Play.Frames(1);
			Assert.Equal(FloydSelection.FloydState.Sleep, bubble.state);
		}), PastTheTutorial());
	}

	// J39: a player who reached the second world finds it on the world selector when the next game
	// starts; buying the selector feature opens it, and the run goes there. The world map shows the
	// worlds visited, and the record of worlds is saved.
	[Fact]
	public void J39_WorldSelectorStartsTheRunInAVisitedWorld()
	{
		string folder = Play.NewDataFolder();
		Isolated.Run((System.Action<string>)(f => {
			Play.Start(f);
			Play.Until(Player.MainMenuReady);
			LevelGenerator generator = Object.FindObjectOfType<LevelGenerator>();
			generator.GetMemento().completedFixedLevels = generator.GetFixedLevels().Length;
			List<int> discovered = new List<int>();
			EventDispatcher.onNewWorldDiscovered += discovered.Add;
			// Zones end until the second world's first zone.
			while (Singleton<LevelInfo>.GetInstance().GetLevelType() != LevelInfo.LevelType.METALLIC_LAB) {
				int zone = Singleton<LevelInfo>.GetInstance().GetZoneNumber();
				EventDispatcher.NewLevel();
				Play.Until(() => Singleton<LevelInfo>.GetInstance().GetZoneNumber() == zone + 1);
			}
			Singleton<FloydSelector>.GetInstance().SelectCurrent();
			Play.Until(() => Avatar.GetInputControlledAvatar() != null);
			Assert.Equal(new[] { LevelInfo.LevelType.METALLIC_LAB }, discovered);
			Singleton<TutorialManager>.GetInstance().ReachCheckpoint("MainTutoCompleted");
			Engine.SendApplicationQuit();
		}), folder);
		Isolated.Run((System.Action<string>)(f => {
			Play.Start(f);
			Play.Until(Player.MainMenuReady);
			IStore store = Services.GetInstance().GetStore();
			store.AddVC("gems", 500, "test");
			Assert.Equal(LevelInfo.LevelType.DIRTY_FLOOR, Singleton<LevelInfo>.GetInstance().GetLevelType());

			Object.FindObjectOfType<WorldProgressionScreenButton>().PressedButton();
			Play.Frames(1);
			WorldProgressionScreen map = Object.FindObjectOfType<WorldProgressionScreen>();
			Assert.True(map.worlds[1].activeSprite.activeSelf);
			Assert.True(map.worlds[2].blockedSprite.activeSelf);
			Assert.Equal(0, Singleton<RecorderOfWorlds>.GetInstance().GetNewWorldsCounter());
			map.Destroy();
			Play.Frames(1);

			Singleton<FloydSelector>.GetInstance().SelectCurrent();
			Play.Until(() => Object.FindObjectOfType<WorldSelectorScreen>() != null);
			Play.Frames(1);
			WorldSelectorScreen selector = Object.FindObjectOfType<WorldSelectorScreen>();
			Assert.True(Field<GameObject>(selector, "toBuyWorldRoot").activeSelf);
			Assert.Equal("Metallic Lab", Field<Text[]>(selector, "worldNameLabels")[0].text);
			selector.ChangeWorld(-1);
			Assert.True(Field<GameObject>(selector, "availableWorldRoot").activeSelf);
			selector.ChangeWorld(1);
			Assert.Equal("Metallic Lab", Field<Text[]>(selector, "worldNameLabels")[0].text);
			selector.BuySelectedWorld();
			Assert.True(store.IsFeatureActive("world_selector"));
			Assert.Equal(0, store.GetVCCount("gems"));
			Play.Until(() => Field<GameObject>(selector, "availableWorldRoot").activeSelf);
			selector.Select();
			Play.Until(() => Avatar.GetInputControlledAvatar() != null);
			Assert.Equal(LevelInfo.LevelType.METALLIC_LAB, Singleton<LevelInfo>.GetInstance().GetLevelType());
			Assert.Null(Object.FindObjectOfType<WorldSelectorScreen>());
			Engine.SendApplicationQuit();
			RecorderOfWorlds.Memento saved = Services.GetInstance().GetPersistentStorage().Load<RecorderOfWorlds.Memento>(RecorderOfWorlds.SAVE_KEY);
			Assert.Equal(LevelInfo.LevelType.METALLIC_LAB, saved.lastLevelTypePlayed);
			Assert.Equal(new[] { LevelInfo.LevelType.METALLIC_LAB }, saved.visitedWorlds);
		}), folder);
	}

	// J40: during a run the seed label shows the level's seed code. The player pauses with the back
	// key (the world selector has handed it back) and goes home, where the code typed in the seed
	// button's input dialog generates that first level again: the same areas from the same random
	// numbers.
	[Fact]
	public void J40_SameSeedGivesTheSameLevel()
	{
		Isolated.Run((System.Action<string>)(f => {
			Play.Start(f);
			Play.Until(Player.MainMenuReady);
			LevelInfo info = Singleton<LevelInfo>.GetInstance();
			string code = info.random.GetSeedCode();
			string level = Areas() + ", then " + info.random.value;
			PlayInTheWorldShown();
			Assert.Equal("Zone '1' - Seed '" + code + "'", Object.FindObjectOfType<SeedLabel>().GetComponent<Text>().text);

			InputState.SetKey(KeyCode.Escape, true);
			Play.Frames(1);
			InputState.SetKey(KeyCode.Escape, false);
			Play.Frames(1);
			Object.FindObjectOfType<PauseScreen>().GoToHomeScreen();
			Play.Until(() => Player.MainMenuReady() && !Singleton<LevelInfo>.GetInstance().IsGeneratingLevel());
			Assert.Equal(level, GenerateWithSeedDialog(code) + ", then " + Singleton<LevelInfo>.GetInstance().random.value);
			Assert.Equal(code, Singleton<LevelInfo>.GetInstance().random.GetSeedCode());
		}), PastTheTutorial());
	}

	// ---- helpers ----

	static string BestScoreLabel()
	{
		return Field<Text>(Object.FindObjectOfType<BestScore>(), "scoreLabel").text;
	}

	// The rows the score list shows: name and score.
	static List<string> Rows(ScoreList list)
	{
		List<string> rows = new List<string>();
		foreach (ScoreListItem item in list.GetComponentsInChildren<ScoreListItem>()) {
			if (item.playableScore.HasValue) {
				rows.Add(item.playableScore.Value.name + " " + item.playableScore.Value.score);
			}
		}
		return rows;
	}

	// The events that tell how a death with every slot used ends.
	static List<string> SlotEvents()
	{
		List<string> events = new List<string>();
		EventDispatcher.onGameOver += () => events.Add("game over");
		EventDispatcher.onStartRewind += () => events.Add("rewind");
		EventDispatcher.onUnlockFloydSlot += slots => events.Add("unlocked " + slots);
		return events;
	}

	// The player's avatar dies with every floyd slot of the zone used.
	static void DieWithEverySlotUsed()
	{
		AvatarSpawner.lastAvatarSpawned = Singleton<AvatarSpawner>.GetInstance().GetTotalAvatars();
		Avatar.GetInputControlledAvatar().OnDamage(1f, null);
		Play.Frames(2);
	}

	// Types the seed code in the seed button's dialog; returns the level generated.
	static string GenerateWithSeedDialog(string code)
	{
		int generated = 0;
		System.Action<int> count = type => generated++;
		EventDispatcher.onLevelGenerated += count;
		Object.FindObjectOfType<SeedDialogButton>().OnButton();
		DialogController dialog = Object.FindObjectOfType<DialogController>();
		Assert.Equal("inputDialog(Clone)", dialog.name);
		Field<InputField>(dialog, "inputField").text = code;
		dialog.OkDialog();
		Play.Until(() => generated == 1);
		EventDispatcher.onLevelGenerated -= count;
		return Areas();
	}

	// The areas of the current level, in order, with where each starts.
	static string Areas()
	{
		List<string> areas = new List<string>();
		Transform level = Singleton<LevelInfo>.GetInstance().GetLevel().transform;
		for (int i = 0; i < level.childCount; i++) {
			areas.Add(level.GetChild(i).name + "@" + level.GetChild(i).position.z);
		}
		return string.Join(", ", areas);
	}

	static T Field<T>(object owner, string name)
	{
		return (T)owner.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(owner);
	}

	// A data folder saved by a player past the tutorial (its fixed levels and its main part).
	static string PastTheTutorial()
	{
		string folder = Play.NewDataFolder();
		Isolated.Run((System.Action<string>)(f => {
			Play.Start(f);
			Play.Until(Player.MainMenuReady);
			LevelGenerator generator = Object.FindObjectOfType<LevelGenerator>();
			generator.GetMemento().completedFixedLevels = generator.GetFixedLevels().Length;
			Singleton<TutorialManager>.GetInstance().ReachCheckpoint("MainTutoCompleted");
			Engine.SendApplicationQuit();
		}), folder);
		return folder;
	}

	// Plays the centred floyd in the world the selector shows, once the avatar is spawned.
	static Avatar PlayInTheWorldShown()
	{
		Singleton<FloydSelector>.GetInstance().SelectCurrent();
		Play.Until(() => Object.FindObjectOfType<WorldSelectorScreen>() != null);
		Play.Frames(1);
		Object.FindObjectOfType<WorldSelectorScreen>().Select();
		Play.Until(() => Avatar.GetInputControlledAvatar() != null);
		Play.Frames(1);
		return Avatar.GetInputControlledAvatar();
	}

}
