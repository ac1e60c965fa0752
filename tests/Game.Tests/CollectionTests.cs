using System.Collections.Generic;
using System.Linq;
using TaldeDex;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class CollectionTests
{
	// J17: a floyd's sticker pasted in the album unlocks its timer; back in the menu the selector
	// reveals the floyd, which stops being unavailable.
	[Fact]
	public void J17_FloydStickerUnlocksAFloyd()
	{
		Isolated.Run((System.Action)(() => {
			Play.Start();
			Play.Until(Player.MainMenuReady);
			StickerManager stickers = Singleton<StickerManager>.GetInstance();
			FloydSticker bomber = stickers.GetAllFloydStickers()[(int)AvatarSpawner.FloydKind.Bomber];
			Assert.Equal(FloydSelection.FloydState.Unavailable, Player.Bubble(AvatarSpawner.FloydKind.Bomber).state);
			stickers.GainStickers(bomber, 1);
			bool available = false;
			EventDispatcher.onNewFloydAvailable += () => available = true;

			ToAlbum();
			Tap<NewStickerScreenLogic>(screen => screen.FirstButton());
			Play.Until(() => Singleton<StickerManager>.GetInstance().IsPasted(bomber));
			Assert.True(Services.GetInstance().GetStore().GetTimer(bomber.GetTimerId()).IsActive());
			Object.FindObjectOfType<GotoSceneExecutable>().Execute();
			EndTransition("Main");
			Play.Until(() => available);

			Assert.NotEqual(FloydSelection.FloydState.Unavailable, Player.Bubble(AvatarSpawner.FloydKind.Bomber).state);
		}));
	}

	// J18: the selected floyd's bubble opens the upgrade screen, whose stat row buys the stat's next
	// level at the price of the store's configuration, for its XP; a level the coins can't pay for
	// is refused.
	[Fact]
	public void J18_BuysAStatUpgrade()
	{
		Isolated.Run((System.Action)(() => {
			Play.Start();
			Play.Until(Player.MainMenuReady);
			IStore store = Services.GetInstance().GetStore();
			AvatarStats stats = Singleton<AvatarStats>.GetInstance();
			FloydSelection bubble = Singleton<FloydSelector>.GetInstance().currentSelected;
			int level = stats.GetStatLevel(AvatarStats.Stat.Damage, bubble.floyd);
			// config.json: every stat_lvlup product costs 1000 coins.
			store.AddVC("coins", 1000 - store.GetVCCount("coins"), "test");
			XPManager xp = Singleton<XPManager>.GetInstance();
			int xpBefore = xp.GetLevelXP();

			GameObject upgrade = bubble.GetComponentsInChildren<Button>().First(button => button.name == "upgradeBtn").gameObject;
			ExecuteEvents.Execute(upgrade, new PointerEventData(EventSystem.current), ExecuteEvents.pointerClickHandler);
			Tap<UpgradeScreen>(screen => Row(screen).BuyUpgradeStat());
			Play.Until(() => stats.GetStatLevel(AvatarStats.Stat.Damage, bubble.floyd) == level + 1);
			Play.Frames(60);
			Assert.Equal(0, store.GetVCCount("coins"));
			Assert.Equal(level + 1, Saved<AvatarStats.Memento>(AvatarStats.SAVE_KEY).avatarStats[bubble.floyd][AvatarStats.Stat.Damage]);
			Assert.Equal(xpBefore + stats.GetXp(AvatarStats.Stat.Damage, bubble.floyd, level + 1), xp.GetLevelXP());
			Assert.True(xpBefore < xp.GetLevelXP());

			Row(Object.FindObjectOfType<UpgradeScreen>()).BuyUpgradeStat();
			Play.Frames(60);
			Assert.NotNull(Object.FindObjectOfType<DialogController>());
			Assert.Equal(level + 1, stats.GetStatLevel(AvatarStats.Stat.Damage, bubble.floyd));
			Assert.Equal(0, store.GetVCCount("coins"));
		}));
	}

	// J19: the menu's free pack (the first one is the fixed pack) gives its stickers and its coins
	// once, then the pack screen opens it; the inventory and the packs opened are saved. Cooling
	// down, the free pack shows its description. A box bought in the shop's pack tab is opened.
	[Fact]
	public void J19_GetsAndOpensAStickerPack()
	{
		Isolated.Run((System.Action)(() => {
			Play.Start();
			Play.Until(Player.MainMenuReady);
			IStore store = Services.GetInstance().GetStore();
			List<string> gained = new List<string>();
			List<StickerPack> packs = new List<StickerPack>();
			EventDispatcher.onStickerGained += sticker => gained.Add(sticker.GetID());
			EventDispatcher.onStickerPacksGained += (got, xp) => packs.AddRange(got);
			int coins = store.GetVCCount("coins");

			FreePacksCounter free = Object.FindObjectOfType<FreePacksCounter>();
			free.ClaimStickerPack();
			Play.OpenPacks();

			Assert.Equal(new[] { "dirty_common_1", "lab_common" }, gained);
			Assert.Equal(coins + packs.Single().GetCoins(), store.GetVCCount("coins"));
			Assert.Equal(1, (int)Saved<StickerInventory.Memento>(StickerInventory.SAVE_KEY).inventory["*lab_common"]);
			Assert.Equal(1, (int)Saved<StickerManager.Memento>(StickerManager.SAVE_KEY).packsOpened[(int)StickerPack.PackType.FREE]);
			Play.Frames(60);
			free.ClaimStickerPack();
			Assert.NotNull(Object.FindObjectOfType<DescriptionBubble>());

			Play.Listing("floyds.inapp.gems1");
			store.AddVC("gems", 199, "test");
			Singleton<StoreButton>.GetInstance().GetComponent<Toggle>().isOn = true;
			Tap<ShopScreen>(shop => shop.SelectTab(1));
			Object.FindObjectOfType<ShopScreen>().GetComponentInChildren<BuyBoosterPackButton>().HighlightPack();
			Tap<StickerBuyScreen>(screen => screen.Buy());
			Play.OpenPacks();
			Assert.Equal(0, store.GetVCCount("gems"));
			Assert.Equal(2 + Singleton<StickerManager>.GetInstance().GetBoxDescriptionInfo(StickerPack.PackType.TNT).totalStickers, gained.Count);
		}));
	}

	// J20: stickers got in the menu wait in the inventory; the album pastes them one by one, each
	// through its new-sticker screen, for the album's progress and XP (a repeat gives no XP).
	[Fact]
	public void J20_PastesStickersInTheAlbum()
	{
		Isolated.Run((System.Action)(() => {
			Play.Start();
			Play.Until(Player.MainMenuReady);
			Sticker sticker = Singleton<StickerManager>.GetInstance().GetStickerFromId("dirty_common_1");
			Singleton<StickerManager>.GetInstance().GainStickers(sticker, 2);
			int xp = 0, pasted = 0;
			EventDispatcher.onPlayerGainedXp += gained => xp += gained;
			EventDispatcher.onStickerPasted += (s, first) => pasted++;

			ToAlbum();
			StickerManager stickers = Singleton<StickerManager>.GetInstance();
			int pastedBefore = stickers.GetPastedStickersCount();
			Tap<NewStickerScreenLogic>(screen => screen.FirstButton());
			Tap<NewStickerScreenLogic>(screen => screen.FirstButton());
			Play.Until(() => stickers.GetNextStickerToProcess() == null && pasted == 2);

			Assert.True(stickers.IsPasted(sticker));
			Assert.Equal(2, stickers.GetQuantity(sticker, true));
			Assert.Equal(pastedBefore + 1, stickers.GetPastedStickersCount());
			Assert.Equal(Singleton<XPManager>.GetInstance().COMMON_POINTS, xp);
		}));
	}

	// Pasting the last sticker of a group completes it, once: the group's screen, its XP, a
	// discovery; a repeated sticker pasted later gives neither XP nor the screen again.
	[Fact]
	public void PastingTheLastStickerOfAGroupCompletesIt()
	{
		Isolated.Run((System.Action)(() => {
			Play.StartInAlbum();
			StickerManager stickers = Singleton<StickerManager>.GetInstance();
			StickerGroup group = stickers.GetStickerFromId("dirty_common_1").group;
			int xp = 0, screens = 0;
			EventDispatcher.onPlayerGainedXp += gained => xp += gained;
			foreach (Sticker sticker in group.stickers) {
				stickers.GainStickers(sticker, 1);
			}

			Singleton<Album>.GetInstance().CheckForSticker();
			while (!group.IsCompleted()) {
				Tap<NewStickerScreenLogic>(screen => screen.FirstButton());
			}
			Play.Until(() => Object.FindObjectOfType<GroupCompletedScreenLogic>() != null);
			Play.Until(() => Object.FindObjectOfType<GroupCompletedScreenLogic>() == null);
			// The XP reached level 2, whose floyd sticker waits its turn.
			while (stickers.GetNextStickerToProcess() != null) {
				Tap<NewStickerScreenLogic>(screen => screen.FirstButton());
			}
			int stickersXp = 0;
			foreach (Sticker sticker in group.stickers) {
				stickersXp += sticker.GetGainXP();
			}
			Assert.True(group.IsCompleted());
			Assert.Equal(stickersXp + group.GetGainXP(), xp);
			Assert.True(Discoveries.Instance.IsNewDiscovery(group.GetID()));

			stickers.GainStickers(group.stickers[0], 1);
			Singleton<Album>.GetInstance().CheckForSticker();
			Tap<NewStickerScreenLogic>(screen => screen.FirstButton());
			for (int i = 0; i < 60; i++) {
				Play.Frames(1);
				screens += Object.FindObjectOfType<GroupCompletedScreenLogic>() != null ? 1 : 0;
			}
			Assert.Equal(0, screens);
			Assert.Equal(stickersXp + group.GetGainXP(), xp);
			Assert.Equal(2, stickers.GetQuantity(group.stickers[0], true));
		}));
	}

	// J21: the grinder trades 35 repeated commons for a special pack, opened on the pack screen; its
	// stickers wait while the grinder is open and are pasted once it closes.
	[Fact]
	public void J21_GrinderTradesDuplicatesForAPack()
	{
		Isolated.Run((System.Action)(() => {
			Play.StartInAlbum();
			StickerManager stickers = Singleton<StickerManager>.GetInstance();
			Sticker sticker = stickers.GetStickerFromId("dirty_common_1");
			stickers.GainStickers(sticker, 36);
			for (int i = 0; i < 36; i++) {
				stickers.ProcessSticker(sticker);
			}
			StickerPack.PackType created = StickerPack.PackType.LENGTH;
			EventDispatcher.onCreatedStickerPack += type => created = type;

			Object.FindObjectOfType<GinderButton>().OpenScreen();
			Tap<GinderScreenLogic>(screen => screen.ClaimCommonCollection());
			Play.OpenPacks();
			Play.Frames(30);

			Assert.Equal(0, stickers.CountRepeatedFromType(Sticker.Type.COMMON));
			Assert.Equal(1, stickers.GetQuantity(sticker, true));
			Assert.Equal(StickerPack.PackType.SPECIAL, created);
			Assert.NotEmpty(stickers.GetAllStickersToProcess());
			Assert.Null(Object.FindObjectOfType<NewStickerScreenLogic>());
			Object.FindObjectOfType<GinderScreenLogic>().GetComponent<ScreenController>().Destroy();
			Tap<NewStickerScreenLogic>(screen => screen.FirstButton());
		}));
	}

	// J22: a sticker pasted in the album gives its XP through the bar up to a level-up; its screen's
	// claim opens the floyd pack of the level, the floyds' timers are reset and the XP is saved. The
	// pack's floyd sticker, come while pasting, is counted among those to paste.
	[Fact]
	public void J22_LevelsUpAndClaimsTheLevelUpPack()
	{
		Isolated.Run((System.Action)(() => {
			Play.Start();
			Play.Until(Player.MainMenuReady);
			StickerManager stickers = Singleton<StickerManager>.GetInstance();
			stickers.GainStickers(stickers.GetStickerFromId("lab_legendary"), 1);
			IGameTimer timer = Services.GetInstance().GetStore().GetTimer("awake_base");
			timer.ConsumeRound();
			int floydsGained = 0;
			EventDispatcher.onStickerGained += sticker => floydsGained += sticker is FloydSticker ? 1 : 0;

			ToAlbum();
			XPManager xp = Singleton<XPManager>.GetInstance();
			Tap<NewStickerScreenLogic>(screen => screen.FirstButton());
			Tap<LevelUpScreen>(screen => screen.Claim());
			Play.OpenPacks();
			Play.Until(() => Object.FindObjectOfType<LevelUpScreen>() == null);

			Assert.Equal(2, xp.GetLevel());
			Assert.False(xp.HaveLevelup());
			Assert.Equal(1, floydsGained);
			Assert.False(Singleton<PlayerExp>.GetInstance().Leveling);
			Assert.Equal(timer.MaxRounds(false), timer.RemainingRounds());
			Assert.Equal(xp.LEGENDARY_POINTS, (int)Saved<XPManager.Memento>(XPManager.SAVE_KEY).xp);
			Tap<NewStickerScreenLogic>(screen => Assert.Equal("2/2", ((Text)typeof(NewStickerScreenLogic).GetField("counterLabel", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(screen)).text));
		}));
	}

	// Past the XP table's last threshold the level is the table's last, and the first linear
	// threshold gives the next one, so the XP inside a level never exceeds what it needs.
	[Fact]
	public void TheLevelFollowsTheXpPastTheTable()
	{
		Isolated.Run((System.Action)(() => {
			Play.Start();
			Play.Until(Player.MainMenuReady);
			XPManager xp = Singleton<XPManager>.GetInstance();
			xp.GainXp(2800);
			Assert.Equal(12, xp.GetLevel());
			Assert.True(xp.GetLevelXP() < xp.GetLevelXPNeeded());
			xp.GainXp(xp.GetXPFromLevel(11) - 2800);
			Assert.Equal(13, xp.GetLevel());
		}));
	}

	// J27: a mission counts its game event up to its goal; the missions screen pays its reward and
	// puts the next mission in its place, and a bought skip replaces another.
	[Fact]
	public void J27_CompletesClaimsAndSkipsMissions()
	{
		Isolated.Run((System.Action)(() => {
			Play.Start();
			Play.Until(Player.MainMenuReady);
			IStore store = Services.GetInstance().GetStore();
			Mission steps = MissionManager.GetInstance().GetActiveMissions()[(int)MissionDifficulty.Easy];
			Mission completed = null, collected = null;
			EventDispatcher.onMissionCompleted += m => completed = m;
			EventDispatcher.onMissionCollected += m => collected = m;
			for (int i = 0; i < steps.Final; i++) {
				EventDispatcher.PlayerMoveForward();
			}
			Assert.Same(steps, completed);
			int gems = store.GetVCCount("gems");

			Object.FindObjectOfType<MissionButton>().OpenMissionsScreen();
			Tap<MissionsScreen>(screen => Items().First(item => item.GetMission() == steps).Claim());
			Play.Until(() => Items().All(item => item.GetMission() != steps));

			Assert.Same(steps, collected);
			Assert.Equal(gems + store.GetProductListing(steps.GetRewardSku()).gainCount, store.GetVCCount("gems"));
			Mission next = MissionManager.GetInstance().GetActiveMissions()[(int)MissionDifficulty.Easy];
			Assert.Equal(steps.MissionId, next.MissionId);
			Assert.True(next.Final > steps.Final);

			Mission medium = MissionManager.GetInstance().GetActiveMissions()[(int)MissionDifficulty.Medium];
			store.AddVC("coins", 20000, "test");
			int coins = store.GetVCCount("coins");
			Items().First(item => item.GetMission() == medium).Skip();
			Play.Until(() => Items().All(item => item.GetMission() != medium));
			Mission other = MissionManager.GetInstance().GetActiveMissions()[(int)MissionDifficulty.Medium];
			Assert.NotEqual(medium.MissionId, other.MissionId);
			Assert.Equal(0, other.Progress);
			Assert.Equal(coins - (int)store.GetProductListing(StoreParams.GetSKU("skipMediumMissionSKU")).price, store.GetVCCount("coins"));
		}));
	}

	// J30: the tutorial's states, entered as the engine enters them, show the guide, reach and save
	// checkpoints and end the main tutorial; a tap on the guide's screen moves the tutorial on; in
	// the run, the first area's trigger shows the hand that asks for a sidestep, and the step ends it.
	[Fact]
	public void J30_TutorialReachesAndSavesCheckpoints()
	{
		Isolated.Run((System.Action)(() => {
			Play.Start();
			Play.Until(Player.MainMenuReady);
			TutorialManager tutorial = Singleton<TutorialManager>.GetInstance();
			TutorialScreen screen = Singleton<TutorialScreen>.GetInstance();
			Animator animator = tutorial.GetComponent<Animator>();
			string reached = null;
			bool ended = false;
			tutorial.onCheckpointReached += checkpoint => reached = checkpoint;
			EventDispatcher.onMainTutorialEnded += () => ended = true;

			TutorialState talk = ScriptableObject.CreateInstance<TutorialState>();
			talk.data = new TutorialScreenData { description = "TUTO_WELCOME", additionalObjects = new string[0], visibleCanadian = true, canadianMovCurve = AnimationCurve.Linear(0, 0, 1, 1), canadianMovTime = 0.5f };
			talk.OnStateEnter(animator, new AnimatorStateInfo(), 0);
			Play.Frames(30);
			Assert.True(screen.IsOpened());
			// The first tap ends the typing of the text, the next one (once it has been read) goes on.
			ExecuteEvents.Execute(screen.gameObject, new PointerEventData(EventSystem.current), ExecuteEvents.pointerClickHandler);
			Play.Frames(30);
			ExecuteEvents.Execute(screen.gameObject, new PointerEventData(EventSystem.current), ExecuteEvents.pointerClickHandler);
			Assert.True(animator.GetBool(Animator.StringToHash("TutoScreenClick")));
			talk.OnStateExit(animator, new AnimatorStateInfo(), 0);
			Assert.False(screen.IsOpened());

			Singleton<FloydSelector>.GetInstance().SelectCurrent();
			Play.Until(() => Avatar.GetInputControlledAvatar() != null);
			Player.TapTutorialSign();
			Play.Frames(1);
			Animator hand = Object.FindObjectOfType<MoveTutorial>().GetComponentInChildren<Animator>();
			Assert.False(hand.GetBool(Animator.StringToHash("MoveRight")));
			TutorialTrigger trigger = Object.FindObjectOfType<TutorialTrigger>();
			typeof(TutorialTrigger).GetMethod("OnTriggerEnter", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).Invoke(trigger, new object[] { Avatar.GetInputControlledAvatar().GetComponent<Collider>() });
			Assert.True(hand.GetBool(Animator.StringToHash("MoveRight")));
			EventDispatcher.PlayerMoveRight();
			Assert.True(hand.GetBool(Animator.StringToHash("CompletedMove")));

			TutorialCheckpointState checkpoint = ScriptableObject.CreateInstance<TutorialCheckpointState>();
			checkpoint.checkpoint = "MainTutoCompleted";
			checkpoint.OnStateEnter(animator, new AnimatorStateInfo(), 0);
			ScriptableObject.CreateInstance<MainTutoCompleted>().OnStateEnter(animator, new AnimatorStateInfo(), 0);
			Play.Frames(2);

			Assert.Equal("MainTutoCompleted", reached);
			Assert.True(tutorial.WasItReachedCheckpoint("MainTutoCompleted"));
			Assert.True(ended);
			Assert.Contains("MainTutoCompleted", Services.GetInstance().GetPersistentStorage().Load<TutorialManager.Memento>(TutorialManager.SAVE_KEY).checkPoints);
		}));
	}

	// ---- helpers ----

	static UpgradeStatElement Row(UpgradeScreen screen)
	{
		return screen.GetComponentsInChildren<UpgradeStatElement>().First(row => row.name == "Damage");
	}

	static MissionScreenItem[] Items()
	{
		return Object.FindObjectsOfType<MissionScreenItem>();
	}

	// What the storage holds under key after the game saves everything (read last: the test's copy
	// takes the key's place).
	static T Saved<T>(string key) where T : class, new()
	{
		IPersistentStorage storage = Services.GetInstance().GetPersistentStorage();
		storage.SaveAll();
		return storage.Load<T>(key);
	}

	// Waits for a screen of type T and taps it as the player does, once it is shown.
	static void Tap<T>(System.Action<T> tap) where T : Component
	{
		Play.Until(() => Object.FindObjectOfType<T>() != null);
		Play.Frames(1);
		tap(Object.FindObjectOfType<T>());
		Play.Frames(1);
	}

	// The album as the player reaches it from the menu: its button.
	static void ToAlbum()
	{
		Object.FindObjectOfType<AlbumButton>().GetComponent<ChangeSceneTo>().ChangeSceneToAlbum();
		EndTransition("album");
	}

	// The transition screen plays (the engine's part ends it), then the Loading scene loads the
	// scene.
	static void EndTransition(string scene)
	{
		Play.Until(() => SceneManager.GetActiveScene().name == scene);
		Play.Frames(2);
	}
}
