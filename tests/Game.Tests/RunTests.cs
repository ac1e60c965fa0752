using System.Collections.Generic;
using System.Reflection;
using TaldeDex;
using UnityEngine;
using UnityStandIn;
using Xunit;

public class RunTests
{
	// J04: the Main scene's generator lays out the first zone: the first fixed (tutorial) level,
	// its type reported, the generator's state saved.
	[Fact]
	public void J04_GeneratesTheFirstLevelFixed()
	{
		Isolated.Run((System.Action)(() => {
			List<int> generated = new List<int>();
			EventDispatcher.onLevelGenerated += generated.Add;
			Play.Start();
			Play.Until(() => generated.Count > 0);

			LevelInfo info = Singleton<LevelInfo>.GetInstance();
			Assert.Equal(new[] { LevelInfo.LevelType.DIRTY_FLOOR }, generated);
			Assert.Equal(LevelInfo.LevelType.DIRTY_FLOOR, info.GetLevelType());
			Assert.True(info.InTutorial());
			Assert.Equal(1, info.GetFixedLevelNumber());
			Assert.NotNull(info.GetInitialFloor());
			Assert.True(Services.GetInstance().GetPersistentStorage().HasKey(LevelGenerator.SAVE_KEY));
		}));
	}

	// J05: play on the centred floyd: it is selected, and after its bubble's animation its avatar is
	// spawned as the one the player's input controls.
	[Fact]
	public void J05_PicksAFloydAndStartsTheRun()
	{
		Isolated.Run((System.Action)(() => {
			Play.Start();
			Play.Until(Player.MainMenuReady);
			int selected = 0;
			EventDispatcher.onAvatarSelected += () => selected++;
			FloydSelector selector = Singleton<FloydSelector>.GetInstance();
			FloydSelection bubble = selector.currentSelected;
			Assert.Equal(AvatarSpawner.FloydKind.Base, bubble.floyd);

			selector.SelectCurrent();
			Play.Until(() => Avatar.GetInputControlledAvatar() != null);
			Avatar avatar = Avatar.GetInputControlledAvatar();
			Assert.Equal(1, selected);
			Assert.Same(bubble, AvatarSpawner.lastFloydSelection);
			Assert.Equal(AvatarSpawner.FloydKind.Base, avatar.floydKind);
			Assert.True(avatar.isPlayerControlled);
			Assert.Equal(1, AvatarSpawner.lastAvatarSpawned);
			Assert.Equal(avatar.transform.position, Singleton<LevelInfo>.GetInstance().GetInitialFloor().transform.position);
		}));
	}

	// J06: a step input moves the avatar a tile forward; walking on, the shooting cone sees the
	// zone's mob and the avatar fires; a bullet's hit kills the mob.
	[Fact]
	public void J06_MovesShootsAndKillsAMob()
	{
		Isolated.Run((System.Action)(() => {
			Avatar avatar = Play.StartRun();
			int forward = 0;
			List<GameObject> killed = new List<GameObject>();
			EventDispatcher.onPlayerMoveForward += () => forward++;
			EventDispatcher.onEnemyKilled += killed.Add;

			InputState.SetAxis(PlayerInput.VERTICAL_AXIS, 1f);
			Play.Frames(1);
			InputState.SetAxis(PlayerInput.VERTICAL_AXIS, 0f);
			Play.Until(() => avatar.MoveLayerState is AvatarMoveIdleState);
			Assert.Equal(1, forward);
			Assert.Equal(4f, avatar.transform.position.z);

			Bullet bullet = WalkUntilShooting();
			Mob mob = Object.FindObjectOfType<Mob>();
			Hit(bullet, mob.gameObject);
			Assert.Equal(new[] { mob.gameObject }, killed);
			Assert.False(mob.gameObject.activeSelf);
		}));
	}

	// J07: a killed mob's drops fill the bags: a coin, its score, a multiplier and a gem; the kill
	// counts for the combo. The coins reach the store when the next zone starts.
	[Fact]
	public void J07_PickupsFillTheBagsAndCoinsReachTheStore()
	{
		Isolated.Run((System.Action)(() => {
			Play.StartRun();
			IStore store = Services.GetInstance().GetStore();
			int coins = store.GetVCCount("coins");
			Hit(WalkUntilShooting(), Object.FindObjectOfType<Mob>().gameObject);
			Play.Until(() => GemBag.CurrentGemBag.GetGems() == store.GetVCCount("gems") + 1);
			Play.Frames(2);

			Assert.Equal(10, Singleton<ScoreBag>.GetInstance().Score);
			Assert.Equal(2, MultiplierBag.GetMultiplier());
			Assert.Equal(1, ComboBag.GetCurrentCombo());
			Assert.Equal(coins, store.GetVCCount("coins"));
			EventDispatcher.NewLevel();
			Assert.Equal(coins + 1, store.GetVCCount("coins"));
		}));
	}

	// After the four fixed levels the generator builds its own levels out of the tutorial, their
	// type following the zone; once the steps reach the boss's, the level is the boss level with the
	// boss's area behind its bridges.
	[Fact]
	public void GeneratedLevelsFollowTheFixedOnesAndTheBossComesWithItsSteps()
	{
		Isolated.Run((System.Action)(() => {
			List<int> generated = new List<int>();
			EventDispatcher.onLevelGenerated += generated.Add;
			Play.Start();
			Play.Until(Player.MainMenuReady);
			LevelGenerator generator = Object.FindObjectOfType<LevelGenerator>();
			LevelInfo info = Singleton<LevelInfo>.GetInstance();
			LevelGenerator.Memento progress = generator.GetMemento();
			progress.completedFixedLevels = generator.GetFixedLevels().Length;
			for (int zone = 2; zone <= 5; zone++) {
				EventDispatcher.NewLevel();
				Play.Until(() => generated.Count == zone);
				Assert.False(info.InTutorial());
				Assert.Equal(zone, info.GetZoneNumber());
			}
			Assert.Equal(new[] { 0, 0, 0, 1, 1 }, generated);
			// Each level start goes on with the progress made since the last save.
			Assert.Same(progress, generator.GetMemento());

			generator.GetMemento().stepsGiven = (ProtectedInt)generator.StepsToBoss();
			EventDispatcher.NewLevel();
			Play.Until(() => generated.Count == 6);
			Assert.Equal(LevelInfo.BOSS_LEVEL_TYPE, generated[5]);
			Assert.True(info.IsBossLevel());
			Assert.NotNull(Object.FindObjectOfType<BossHandler>());
		}));
	}

	// A floyd whose rounds are spent sleeps: play on it selects nothing.
	[Fact]
	public void ASleepingFloydCannotBePlayed()
	{
		Isolated.Run((System.Action)(() => {
			Play.Start();
			Play.Until(Player.MainMenuReady);
			FloydSelection bubble = Singleton<FloydSelector>.GetInstance().currentSelected;
			while (bubble.timer.HaveRounds()) {
				bubble.timer.ConsumeRound();
			}
			Play.Frames(1);
			Assert.Equal(FloydSelection.FloydState.Sleep, bubble.state);
			int selected = 0;
			EventDispatcher.onAvatarSelected += () => selected++;

			Singleton<FloydSelector>.GetInstance().SelectCurrent();
			Play.Frames(30);
			Assert.Equal(0, selected);
			Assert.Null(Avatar.GetInputControlledAvatar());
			Assert.Null(AvatarSpawner.lastFloydSelection);
		}));
	}

	// Holds forward until the avatar shoots at a mob; returns a bullet in flight.
	static Bullet WalkUntilShooting()
	{
		InputState.SetAxis(PlayerInput.VERTICAL_AXIS, 1f);
		Play.Until(() => Object.FindObjectOfType<Bullet>() != null && Object.FindObjectOfType<Mob>() != null);
		InputState.SetAxis(PlayerInput.VERTICAL_AXIS, 0f);
		return Object.FindObjectOfType<Bullet>();
	}

	// The engine's trigger message for a bullet reaching the target.
	static void Hit(Bullet bullet, GameObject target)
	{
		typeof(Bullet).GetMethod("OnTriggerEnter", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(bullet, new object[] { target.GetComponent<Collider>() });
	}
}
