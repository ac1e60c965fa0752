using System.Collections.Generic;
using TaldeDex;
using UnityEngine;
using UnityStandIn;
using Xunit;
using Object = UnityEngine.Object;

public class StartTests
{
	// J38: what was saved comes back after a restart of the program on the same folder: the
	// wallet, the stickers, the missions' progress and the XP.
	[Fact]
	public void J38_SavedStateSurvivesARestart()
	{
		string folder = Play.NewDataFolder();
		Isolated.Run((System.Action<string>)(f => {
			Play.Start(f);
			Play.Until(Player.MainMenuReady);
			Services.GetInstance().GetStore().AddVC("coins", 321, "test");
			StickerManager stickers = Singleton<StickerManager>.GetInstance();
			stickers.GainStickers(stickers.GetStickerFromId("lab_rare"), 2);
			stickers.ProcessSticker(stickers.GetStickerFromId("lab_rare"));
			for (int i = 0; i < 3; i++) {
				EventDispatcher.PlayerMoveForward();
			}
			UnityStandIn.Engine.SendApplicationQuit();
		}), folder);
		Isolated.Run((System.Action<string>)(f => {
			Play.Start(f);
			Play.Until(Player.MainMenuReady);
			Assert.Equal(321, Services.GetInstance().GetStore().GetVCCount("coins"));
			StickerManager stickers = Singleton<StickerManager>.GetInstance();
			Sticker rare = stickers.GetStickerFromId("lab_rare");
			Assert.Equal(1, stickers.GetQuantity(rare, true));
			Assert.Equal(2, stickers.GetQuantity(rare));
			Mission steps = MissionManager.GetInstance().GetActiveMissions()[(int)MissionDifficulty.Easy];
			Assert.Equal("take_steps", steps.MissionId);
			Assert.Equal(3, steps.Progress);
			Assert.Equal(rare.GetGainXP(), Singleton<XPManager>.GetInstance().GetLevelXP());
		}), folder);
	}

	// J38's storage rules: HasKey and GetKeyVersion answer from what was saved (a registration alone,
	// or a newer version registered, changes nothing), and Load keeps the loaded object registered,
	// so a change to it is saved by the next SaveAll.
	[Fact]
	public void StorageAnswersFromWhatWasSavedAndSavesLoadedObjectsAgain()
	{
		string folder = Play.NewDataFolder();
		Isolated.Run((System.Action<string>)(f => {
			Play.Start(f);
			IPersistentStorage storage = Services.GetInstance().GetPersistentStorage();
			Loading.Memento memento = new Loading.Memento();
			memento.defaultScene = "album";
			storage.Register("TESTKEY", memento, 2);
			Assert.False(storage.HasKey("TESTKEY"));
			storage.SaveAll();
			Assert.True(storage.HasKey("TESTKEY"));
			Assert.Equal(2, storage.GetKeyVersion("TESTKEY"));
		}), folder);
		Isolated.Run((System.Action<string>)(f => {
			Play.Start(f);
			IPersistentStorage storage = Services.GetInstance().GetPersistentStorage();
			storage.Register("TESTKEY", new Loading.Memento(), 3);
			Assert.Equal(2, storage.GetKeyVersion("TESTKEY"));
			Loading.Memento loaded = storage.Load<Loading.Memento>("TESTKEY");
			Assert.Equal("album", loaded.defaultScene);
			loaded.defaultScene = "Main";
			storage.SaveAll();
		}), folder);
		Isolated.Run((System.Action<string>)(f => {
			Play.Start(f);
			Assert.Equal("Main", Services.GetInstance().GetPersistentStorage().Load<Loading.Memento>("TESTKEY").defaultScene);
		}), folder);
	}

	// J41: remote game design values (the platform's answer) set [GameDesignParam] fields by key
	// (instance fields under their object's name, here the scene's LocalOverrideParams on
	// PlatformServices, whose Awake commits them over the store's values; static fields under their
	// class), fields without a value keep their defaults; and an override registered before
	// Services.Init waits for it.
	[Fact]
	public void J41_DesignValuesAndOverridesReachTheStore()
	{
		Isolated.Run((System.Action)(() => {
			RemoteGameDesign.SetParams(new Dictionary<string, object> {
				{ "go_PlatformServices_awakeCostShotgun", 4444L },
				{ "class_ShareGameScreen_XP_NEEDED_RANK_2", 5L },
			});
			Services.GetInstance().RegisterLocalOverride("store/product/timer.awake_tank/pay_count", 777L);
			Services.GetInstance().CommitLocalOverrides();
			Play.Start();
			IStore store = Services.GetInstance().GetStore();
			Assert.Equal(4444, store.GetProductListing("timer.awake_shotgun").price);
			Assert.Equal(12000, store.GetProductListing("timer.awake_bomber").price);
			Assert.Equal(777, store.GetProductListing("timer.awake_tank").price);
			Assert.Equal(5, ShareGameScreen.GetXpRequired(1));
			Assert.Equal(6, ShareGameScreen.GetXpRequired(2));
		}));
	}

	// J40's base: a seed code gives the same numbers on another generator; an invalid code is refused.
	[Fact]
	public void SameSeedCodeGivesSameNumbers()
	{
		Isolated.Run((System.Action)(() => {
			RandomGenerator first = new RandomGenerator(1, 7);
			first.ForceSeed(123456789);
			RandomGenerator second = new RandomGenerator(1, 1);
			Assert.True(second.SetSeedCode(first.GetSeedCode()));
			Assert.Equal(7, second.SeedLevel);
			for (int i = 0; i < 5; i++) {
				Assert.Equal(first.Range(0, 1000), second.Range(0, 1000));
			}
			Assert.False(second.SetSeedCode("O1L2"));
		}));
	}

	// J38's conflict screen: a cloud copy whose wallet differs from the local one brings the
	// screen with both sides; keeping the local copy with cloud save off changes nothing else, and
	// taking the cloud copy makes it the game's state; what changes afterwards (a mission's step in
	// a run, the sfx flag on the settings screen) is saved and survives a restart.
	[Fact]
	public void CloudConflictScreenAppliesTheChoice()
	{
		string folder = Play.NewDataFolder();
		Isolated.Run((System.Action<string>)(f => {
			Play.Start(f);
			Play.Until(Player.MainMenuReady);
			IStore store = Services.GetInstance().GetStore();
			IPersistentStorage storage = Services.GetInstance().GetPersistentStorage();
			store.AddVC("coins", 500, "test");
			storage.SaveAll();
			int cloudCoins = store.GetVCCount("coins");
			string cloud = System.IO.File.ReadAllText(System.IO.Path.Combine(Application.persistentDataPath, "savedata.xml"));
			store.AddVC("coins", 100, "test");
			storage.SaveAll();

			ResolveConflictScreen screen = CloudStateArrives(cloud);
			Assert.Equal(cloudCoins.ToString(), screen.transform.Find("remoteCoins").GetComponent<UnityEngine.UI.Text>().text);
			Assert.Equal((cloudCoins + 100).ToString(), screen.transform.Find("localCoins").GetComponent<UnityEngine.UI.Text>().text);
			screen.ResolveLocalDisableRemote();
			Play.Until(() => Object.FindObjectOfType<ResolveConflictScreen>() == null);
			Assert.False(PersistentSettings.GetCloudSave());
			Assert.Equal(cloudCoins + 100, store.GetVCCount("coins"));

			CloudStateArrives(cloud).ResolveCloud();
			Play.Until(Player.MainMenuReady);
			Play.Frames(30);
			Assert.Single(Object.FindObjectsOfType<TutorialManager>());
			Assert.Equal(cloudCoins, Services.GetInstance().GetStore().GetVCCount("coins"));

			Play.Until(() => Player.MainMenuReady() && !Singleton<LevelInfo>.GetInstance().IsGeneratingLevel());
			Singleton<FloydSelector>.GetInstance().SelectCurrent();
			Play.Until(() => Avatar.GetInputControlledAvatar() != null);
			Player.TapTutorialSign();
			InputState.SetAxis(PlayerInput.VERTICAL_AXIS, 1f);
			Play.Frames(1);
			InputState.SetAxis(PlayerInput.VERTICAL_AXIS, 0f);
			Assert.Equal(1, MissionManager.GetInstance().GetActiveMissions()[(int)MissionDifficulty.Easy].Progress);
			Play.Tap("SettingsButton");
			Play.Frames(1);
			Object.FindObjectOfType<SfxCheckbox>().GetComponentInChildren<UnityEngine.UI.Toggle>().isOn = false;
			Engine.SendApplicationQuit();
		}), folder);
		Isolated.Run((System.Action<string>)(f => {
			Play.Start(f);
			Play.Until(Player.MainMenuReady);
			Assert.Equal(500, Services.GetInstance().GetStore().GetVCCount("coins"));
			Assert.Equal(1, MissionManager.GetInstance().GetActiveMissions()[(int)MissionDifficulty.Easy].Progress);
			Assert.False(PersistentSettings.GetSfx());
		}), folder);
	}

	// The platform's message with a cloud save (its native side calls PlatformServices by name).
	static ResolveConflictScreen CloudStateArrives(string data)
	{
		string message = MiniJSON.Json.Serialize(new Dictionary<string, object> { { "playtime", 60000L }, { "data", data } });
		typeof(PlatformServices).GetMethod("SendGameStateLoad", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic)
			.Invoke(Object.FindObjectOfType<PlatformServices>(), new object[] { message });
		Play.Frames(1);
		return Object.FindObjectOfType<ResolveConflictScreen>();
	}
}
