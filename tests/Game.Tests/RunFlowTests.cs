using System.Collections.Generic;
using System.Reflection;
using TaldeDex;
using UnityEngine;
using UnityStandIn;
using Xunit;
using Object = UnityEngine.Object;

public class RunFlowTests
{
	// J08: killing the end ball ends the zone: its clip throws the dummy, the transition screen
	// counts the bonuses, rates the zone, pays the coin bonus and, tapped, jumps into the next zone.
	[Fact]
	public void J08_FinishesAZone()
	{
		Isolated.Run((System.Action)(() => {
			Play.StartRun();
			IStore store = Services.GetInstance().GetStore();
			int coins = store.GetVCCount("coins");
			List<string> events = new List<string>();
			EventDispatcher.onEndBallKilled += () => events.Add("endball");
			EventDispatcher.onLevelQualified += rank => events.Add("rank " + rank);
			EventDispatcher.onNewLevel += () => events.Add("new level");

			EndLevelTransition screen = EndZone();
			screen.OnPointerClick(null);
			Play.Until(() => screen == null && Avatar.GetInputControlledAvatar() != null);

			Assert.Equal(new[] { "endball", "rank S", "new level" }, events);
			// The bonuses (1000 a second left, 1000 for each of the 4 floyds left, 100 the
			// multiplier) over 1300, rounded up, and 200 a zone.
			int timeLeft = Singleton<DeathTimer>.GetInstance().GetTimeLeft();
			int bonus = (timeLeft * 1000 + 4 * 1000 + 1 * 100 + 1299) / 1300 + Singleton<LevelInfo>.GetInstance().GetZoneNumber() * 200;
			Assert.Equal(coins + bonus, store.GetVCCount("coins"));
			Assert.Equal(2, Singleton<LevelInfo>.GetInstance().GetFixedLevelNumber());
			Assert.Equal(1, AvatarSpawner.lastAvatarSpawned);
		}));
	}

	// A boss zone ends the same way. A tap that ends the transition while the next level is still
	// being generated waits for it: the floyd lands at the start of the next, regular, zone.
	[Fact]
	public void AZoneEndedDuringTheNextLevelsGenerationLandsInIt()
	{
		Isolated.Run((System.Action)(() => {
			StartPastTutorial(true);
			LevelInfo info = Singleton<LevelInfo>.GetInstance();
			int zone = info.GetZoneNumber();
			EndLevelTransition screen = EndZone();
			Assert.True(info.IsGeneratingLevel());

			screen.OnPointerClick(null);
			Play.Until(() => screen == null && Avatar.GetInputControlledAvatar() != null);
			Assert.False(info.IsBossLevel());
			Assert.Equal(zone + 1, info.GetZoneNumber());
			Assert.Equal(info.GetInitialFloor().transform.position, Avatar.GetInputControlledAvatar().transform.position);
		}));
	}

	// J09: on a boss level the player steps into the boss's area: time stops for the boss's
	// entrance, then the boss comes out and moves; killed, it dies for the level generator, and
	// the chest behind it spends the boss round and counts the boss beaten.
	[Fact]
	public void J09_FightsTheBoss()
	{
		Isolated.Run((System.Action)(() => {
			Avatar avatar = StartPastTutorial(true);
			LevelGenerator generator = Object.FindObjectOfType<LevelGenerator>();
			IGameTimer bossTimer = Services.GetInstance().GetStore().GetTimer("boss_stack");
			int rounds = bossTimer.RemainingRounds();
			List<Area> entered = new List<Area>();
			List<GameObject> died = new List<GameObject>();
			EventDispatcher.onPlayerEnteredBossArea += entered.Add;
			EventDispatcher.onBossDie += died.Add;
			BossHandler handler = Object.FindObjectOfType<BossHandler>();

			Trigger(handler.bossArea, avatar.gameObject);
			Assert.Equal(new[] { handler.bossArea }, entered);
			Assert.Equal(0f, Time.timeScale);
			Play.Until(() => Object.FindObjectOfType<BossLife>() != null);
			Assert.Equal(1f, Time.timeScale);
			GameObject boss = Object.FindObjectOfType<BossLife>().gameObject;
			Vector3 position = boss.transform.position;
			Play.Frames(10);
			Assert.NotEqual(position, boss.transform.position);
			Alive life = boss.GetComponent<Alive>();
			life.OnDamage(life.GetCurrentLife(), avatar.gameObject);
			Assert.Equal(new[] { boss }, died);

			Trigger(Object.FindObjectOfType<Chest>(), avatar.gameObject);
			Assert.Equal(rounds - 1, bossTimer.RemainingRounds());
			Assert.Equal(new[] { 1 }, generator.GetMemento().bossesNumber);
			Assert.Equal(2, generator.GetMemento().overallBossNumber);
			Play.Frames(2);
		}));
	}

	// From the start, the player walks and fires through the zones, one floyd each within its time
	// and without buying any: the shots reach mobs and end balls far from the start, the steps to
	// the boss add up over the level starts, and on the boss's level the boss is shot dead and its
	// chest opened. The run goes on through the boss zone's end and the zones after it to the next
	// boss, who comes out where the player meets it and is shot dead too, with no script error. The
	// boss counters and the lifetime boss count are saved.
	[Fact]
	public void ZonesAndTheBossArePlayedWithoutBuyingTime()
	{
		string folder = Play.NewDataFolder();
		Isolated.Run((System.Action<string>)(f => {
			Play.StartRun(f);
			IGameTimer bossTimer = Services.GetInstance().GetStore().GetTimer("boss_stack");
			int rounds = bossTimer.RemainingRounds(), zones = 0, ended = 0, died = 0, bosses = 0;
			EventDispatcher.onEndBallKilled += () => zones++;
			EventDispatcher.onPlayerDie += () => died++;
			EventDispatcher.onBossDie += boss => bosses++;
			HashSet<Component> inside = new HashSet<Component>();
			LevelInfo info = Singleton<LevelInfo>.GetInstance();
			for (int frame = 0; bosses < 2; frame++) {
				Assert.True(frame < 8000, "the second boss not beaten");
				if (zones > ended) {
					ended++;
					EndLevelTransition screen = EndZone(true);
					screen.OnPointerClick(null);
					Play.Until(() => screen == null);
				}
				if (bossTimer.RemainingRounds() != rounds) {
					Assert.True(info.IsBossLevel());
					Assert.True(info.GetZoneNumber() >= 6);
					Assert.Equal(0, died);
					Assert.Null(Object.FindObjectOfType<BossLife>());
					rounds = bossTimer.RemainingRounds();
					PlayChestClip(Object.FindObjectOfType<Chest>());
					Play.OpenPacks();
					// A level reached with the pack's XP: its screen claimed, the level's pack opened.
					LevelUpScreen levelUp = Object.FindObjectOfType<LevelUpScreen>();
					if (levelUp != null) {
						Play.Frames(1);
						levelUp.Claim();
						Play.OpenPacks();
						Play.Until(() => Object.FindObjectOfType<StickerEyeCandyOpenerScreen>() == null);
					}
					Object.FindObjectOfType<Chest>().DeactivateWidescreen();
				}
				Player.Act(frame);
				Play.Frames(1);
				Touch(inside);
			}
			Assert.True(info.GetZoneNumber() > 6);
			Engine.SendApplicationQuit();
		}), folder);
		Isolated.Run((System.Action<string>)(f => {
			Play.Start(f);
			Assert.Equal(new[] { 1 }, Services.GetInstance().GetPersistentStorage().Load<LevelGenerator.Memento>(LevelGenerator.SAVE_KEY).bossesNumber);
			// The first boss counts once in the lifetime stats, however many zones end after it.
			Assert.Equal(1, Services.GetInstance().GetPersistentStorage().Load<GamePlayStats.Memento>(GamePlayStats.SAVE_KEY).totalBossesKilled);
		}), folder);
	}

	// J29: the player walks into the chest after the boss: time stops while it opens, and its
	// clip hands out the gems, the coins (base and per boss beaten) and a sticker pack with its
	// own goodies, whose opening screen follows.
	[Fact]
	public void J29_OpensAChest()
	{
		Isolated.Run((System.Action)(() => {
			Avatar avatar = StartPastTutorial(true);
			int gems = GemBag.CurrentGemBag.GetGems();
			int coins = CoinBag.CurrentCoinBag.GetCoins();
			List<StickerPack> packs = new List<StickerPack>();
			EventDispatcher.onStickerPacksGained += (gained, xp) => packs.AddRange(gained);
			Chest chest = Object.FindObjectOfType<Chest>();

			Trigger(chest, avatar.gameObject);
			Assert.Equal(0f, Time.timeScale);
			// It opens after 0.2 real seconds; the clip's events follow.
			PlayChestClip(chest);
			Play.Frames(2);

			StickerPack pack = Assert.Single(packs);
			Assert.Equal(gems + 5 + pack.GetGems(), GemBag.CurrentGemBag.GetGems());
			Assert.Equal(coins + 200 + pack.GetCoins(), CoinBag.CurrentCoinBag.GetCoins());
			Assert.NotNull(Object.FindObjectOfType<StickerEyeCandyOpenerScreen>());
		}));
	}

	// J10: the player's avatar dies: the floyd spends a round, the run rewinds (the avatar's step
	// undone) and the selector comes back; the next floyd played starts a replay in which the dead
	// avatar, now a ghost, goes back to the start and takes its step again.
	[Fact]
	public void J10_DiesRewindsAndReplaysTheGhost()
	{
		Isolated.Run((System.Action)(() => {
			Avatar ghost = StartPastTutorial(false);
			Vector3 start = ghost.transform.position;
			FloydSelection bubble = AvatarSpawner.lastFloydSelection;
			int rounds = bubble.timer.RemainingRounds();
			List<string> events = new List<string>();
			int died = 0;
			EventDispatcher.onPlayerDie += () => died++;
			EventDispatcher.onStartRewind += () => events.Add("rewind");
			EventDispatcher.onEndRewind += () => events.Add("end rewind");
			EventDispatcher.onStartReplay += () => events.Add("replay");
			StepForward(ghost);
			Assert.Equal(start + new Vector3(0, 0, 4), ghost.transform.position);

			ghost.OnDamage(1f, null);
			Play.Until(() => events.Contains("end rewind"));
			Assert.Equal(1, died);
			Assert.Equal(new[] { "rewind", "end rewind" }, events);
			Assert.Equal(start, ghost.transform.position);
			Assert.Equal(rounds - 1, bubble.timer.RemainingRounds());

			Singleton<FloydSelector>.GetInstance().SelectCurrent();
			Play.Until(() => Avatar.GetInputControlledAvatar() != ghost);
			Assert.Equal("replay", events[2]);
			Assert.True(ghost.isRecorderControlled);
			Assert.True(ghost.isAlive);
			Assert.Equal(2, AvatarSpawner.lastAvatarSpawned);
			Assert.Equal(start, ghost.transform.position);
			Play.Until(() => ghost.transform.position == start + new Vector3(0, 0, 4));
		}));
	}

	// J13: after a death the selection countdown runs out: the game is over, its stats are kept,
	// the game-over screen shows, and its home button brings back the main menu. A new start
	// finds the stats saved.
	[Fact]
	public void J13_GameOverAndHome()
	{
		string folder = Play.NewDataFolder();
		Isolated.Run((System.Action<string>)(f => {
			Avatar avatar = StartPastTutorial(false, f);
			Assert.Equal(2, Singleton<LevelInfo>.GetInstance().GetLevelNbr());
			int over = 0;
			EventDispatcher.onGameOver += () => over++;
			avatar.OnDamage(1f, null);
			SelectionTimer countdown = Singleton<FloydSelector>.GetInstance().selectionTimer;
			Play.Until(() => countdown.gameObject.activeInHierarchy);
			Play.Frames(1);
			// The countdown's 20 seconds (of the wall clock) pass, 2 at a time.
			for (int i = 0; i < 10; i++) {
				countdown.DecreaseSecond();
			}
			Play.Frames(1);
			Assert.Equal(1, over);
			Play.Until(() => Object.FindObjectOfType<GameOverScreen>() != null);

			Object.FindObjectOfType<GameOverScreen>().GoToHomeScreen();
			Play.Until(Player.MainMenuReady);
			Assert.Null(Object.FindObjectOfType<GameOverScreen>());
			Assert.Null(Avatar.GetInputControlledAvatar());
			// The menu's new level saves the progress once generated.
			Play.Until(() => !Singleton<LevelInfo>.GetInstance().IsGeneratingLevel());
		}), folder);
		Isolated.Run((System.Action<string>)(f => {
			Play.Start(f);
			Assert.Equal(2, Services.GetInstance().GetPersistentStorage().Load<GamePlayStats.Memento>(GamePlayStats.SAVE_KEY).maxZoneReached);
		}), folder);
	}

	// J14: the pause button stops time and the avatar's input; closing the pause screen lets them
	// run again. Paused again, the home button quits the run back to the main menu.
	[Fact]
	public void J14_PausesAndQuitsARun()
	{
		Isolated.Run((System.Action)(() => {
			Avatar avatar = StartPastTutorial(false);
			List<string> events = new List<string>();
			EventDispatcher.onOpenPause += () => events.Add("open");
			EventDispatcher.onClosePause += () => events.Add("close");
			PauseButton button = Object.FindObjectOfType<PauseButton>();

			button.Pause();
			Play.Frames(1);
			Assert.Equal(0f, Time.timeScale);
			Assert.False(avatar.GetComponent<PlayerInput>().enabled);
			Object.FindObjectOfType<PauseScreen>().Destroy();
			Play.Frames(1);
			Assert.Equal(1f, Time.timeScale);
			Assert.True(avatar.GetComponent<PlayerInput>().enabled);
			Assert.Null(Object.FindObjectOfType<PauseScreen>());

			button.Pause();
			Play.Frames(1);
			List<string> loaded = new List<string>();
			UnityEngine.SceneManagement.SceneManager.sceneLoaded += (scene, mode) => loaded.Add(scene.name);
			Object.FindObjectOfType<PauseScreen>().GoToHomeScreen();
			Play.Until(Player.MainMenuReady);
			Assert.Equal(new[] { "open", "close", "open" }, events);
			Assert.Equal(new[] { "Loading", "Main" }, loaded);
			Assert.Equal(1f, Time.timeScale);
			Assert.Null(Avatar.GetInputControlledAvatar());
		}));
	}

	// The chest's clip, as the engine plays it once the chest opens: its events a while apart.
	static void PlayChestClip(Chest chest)
	{
		Play.Frames(10);
		chest.DropPlutonium();
		chest.GiftCoins();
		Play.Frames(60);
		chest.DropStickerPack();
	}

	// Kills the end ball (unless the player's shots did) and plays the transition screen's clips as
	// the engine would, up to the wait for the tap: the clip events that show the scores, the
	// progress bar and the rank, and the one that orders the next level.
	static EndLevelTransition EndZone(bool killed = false)
	{
		if (!killed) {
			Object.FindObjectOfType<EndBall>().Kill(true);
		}
		Object.FindObjectOfType<EndBallAnimation>().ThrowAvatar();
		Play.Until(() => Object.FindObjectOfType<EndLevelTransition>() != null);
		EndLevelTransition screen = Object.FindObjectOfType<EndLevelTransition>();
		Play.Frames(1);
		screen.OnShowScores();
		screen.StartProgressToBossUpdate();
		Play.Until(() => screen.GetComponent<Animator>().GetCurrentAnimatorStateInfo(0).shortNameHash == Animator.StringToHash("showRank"));
		screen.OnRankAnimationReady();
		screen.GenerateLevel();
		// Then the screen waits for the tap.
		Play.Until(() => (bool)typeof(EndLevelTransition).GetField("scoreReady", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(screen));
		return screen;
	}

	// Starts the program past the tutorial (with the steps to the boss given, the level is the
	// boss's) and plays the centred floyd.
	static Avatar StartPastTutorial(bool boss, string folder = null)
	{
		Play.Start(folder);
		Play.Until(Player.MainMenuReady);
		LevelGenerator generator = Object.FindObjectOfType<LevelGenerator>();
		generator.GetMemento().completedFixedLevels = generator.GetFixedLevels().Length;
		if (boss) {
			generator.GetMemento().stepsGiven = (ProtectedInt)generator.StepsToBoss();
		}
		EventDispatcher.NewLevel();
		Play.Until(() => !Singleton<LevelInfo>.GetInstance().InTutorial() && !Singleton<LevelInfo>.GetInstance().IsGeneratingLevel());
		Assert.Equal(boss, Singleton<LevelInfo>.GetInstance().IsBossLevel());
		Singleton<FloydSelector>.GetInstance().SelectCurrent();
		Play.Until(() => Avatar.GetInputControlledAvatar() != null);
		Play.Frames(1);
		return Avatar.GetInputControlledAvatar();
	}

	// One step forward, as the move input gives it.
	static void StepForward(Avatar avatar)
	{
		InputState.SetAxis(PlayerInput.VERTICAL_AXIS, 1f);
		Play.Frames(1);
		InputState.SetAxis(PlayerInput.VERTICAL_AXIS, 0f);
		Play.Until(() => avatar.MoveLayerState is AvatarMoveIdleState);
	}

	// The engine's trigger messages for the colliders (a tile across) that meet: a shot and a live
	// target; once per entry, the player's avatar and a switch, a chest or the tutorial's trigger, or
	// an area whose floor it walks onto.
	static void Touch(HashSet<Component> inside)
	{
		foreach (Bullet bullet in Object.FindObjectsOfType<Bullet>()) {
			foreach (Alive target in Object.FindObjectsOfType<Alive>()) {
				if (bullet.gameObject.activeSelf && target.GetComponent<Collider>().enabled && Meet(bullet, target.transform.position)) {
					Trigger(bullet, target.gameObject);
				}
			}
		}
		Avatar avatar = Avatar.GetInputControlledAvatar();
		List<Component> triggers = new List<Component>(Object.FindObjectsOfType<FloorButton>());
		triggers.AddRange(Object.FindObjectsOfType<Chest>());
		triggers.AddRange(Object.FindObjectsOfType<TutorialTrigger>());
		triggers.AddRange(Object.FindObjectsOfType<Area>());
		foreach (Component trigger in triggers) {
			Area area = trigger as Area;
			if (avatar == null || !Meet(trigger, avatar.transform.position, -2f, area == null ? 2f : area.GetSize().y)) {
				inside.Remove(trigger);
			} else if (inside.Add(trigger)) {
				Trigger(trigger, avatar.gameObject);
			}
		}
	}

	// Whether a point is within half a tile of the component's object across, and along z between
	// from and to (half a tile each way, or an area's length ahead).
	static bool Meet(Component c, Vector3 point, float from = -2f, float to = 2f)
	{
		Vector3 d = point - c.transform.position;
		return Mathf.Abs(d.x) < 2f && d.z > from && d.z < to;
	}

	// The engine's trigger message for a collider entering the component's trigger.
	static void Trigger(Component trigger, GameObject other)
	{
		trigger.GetType().GetMethod("OnTriggerEnter", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(trigger, new object[] { other.GetComponent<Collider>() });
	}
}
