// The "album" scene (the album's camera, its sticker slots, the pasting and the grinder) and the
// album's data that every scene shares: the sticker set with its groups and packs, the missions,
// the XP bar and the screens of pasting, packs, grinder, level-up and missions. Plainest form (see
// Wiring); field choices are made only where a job needs them.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public static partial class Scenes
{
	// The sticker set (assets): two groups, each with every rarity that the packs draw from.
	static Sticker[] albumStickers;
	static FixedStickerPackSO[] freeFixedPacks;
	static ScriptableMission[] missions;

	static partial void AlbumWiring()
	{
		if (albumStickers == null) {
			MakeAlbumData();
		}
		Wiring.Set(typeof(StickerManager), "stickerConfig", () => albumStickers);
		Wiring.Set(typeof(StickerManager), "freeFixedPacks", () => freeFixedPacks);
		Wiring.Set(typeof(StickerManager), "bossFixedPacks", () => new FixedStickerPackSO[0]);
		// The pack odds, as nested thresholds (the last passing one wins).
		Value(typeof(StickerManager), "regularPackWeight", 0.6f);
		Value(typeof(StickerManager), "specialPackWeight", 0.3f);
		Value(typeof(StickerManager), "magicPackWeight", 0.08f);
		Value(typeof(StickerManager), "ultraPackWeight", 0.02f);
		// Pack, coins, plutonium, common, rare, epic, legendary, chance to upgrade one sticker.
		Pack("RegularPack", 10, 50, 0, 0, 3, 1, 0, 0, 0.1f);
		Pack("SpecialPack", 20, 80, 0, 2, 2, 1, 1, 0, 0.1f);
		Pack("MagicPack", 50, 120, 1, 3, 1, 2, 1, 0, 0.1f);
		Pack("UltraPack", 100, 200, 2, 5, 0, 1, 2, 1, 0.1f);
		Pack("FreePack", 10, 30, 0, 0, 2, 1, 0, 0, 0.1f);
		Pack("FriendPack", 10, 30, 0, 0, 2, 1, 0, 0, 0.1f);

		Wiring.Set(typeof(MissionManager), "allMissions", () => missions);

		// The mission rows: a bar, labels, and two roots whose animators play the row's intro and exit.
		Wiring.Set(typeof(MissionsScreen), "missionScreenItemPrefab", () => Wiring.UiPrefab("MissionScreenItem", typeof(MissionScreenItem)).GetComponent<MissionScreenItem>());
		Wiring.Set(typeof(MissionScreenItem), "inProgressRoot", Wiring.Child(typeof(Animator)));
		Wiring.Set(typeof(MissionScreenItem), "completedRoot", Wiring.Child(typeof(Animator)));
		Wiring.Set(typeof(MissionsScreen), "missionsPos", c => Children(c, "missionPos", 3));
		Wiring.Set(typeof(MissionsScreen), "rewardAnimOriPos", c => Children(c, "rewardOrigin", 3));

		// The pack opener: the album behind the packs, a layout with a place per pack, the pack art
		// (its look comes from the pack type: one material name per PackType) and the stickers.
		Wiring.Set(typeof(StickerEyeCandyOpenerScreen), "albumTransform", Wiring.Child(typeof(Image), typeof(Animator)));
		Wiring.Set(typeof(StickerBuyScreen), "albumTransform", Wiring.Child(typeof(Image), typeof(Animator)));
		Wiring.Set(typeof(StickerEyeCandyOpenerScreen), "layouts", c => new[] { PacksLayout(c) });
		Wiring.Set(typeof(StickerBuyScreen), "layouts", c => new[] { PacksLayout(c) });
		Wiring.Set(typeof(StickerEyeCandyOpenerScreen), "stickerPacksArtPrefab", () => PackArtPrefab());
		Wiring.Set(typeof(StickerEyeCandyOpenerScreen), "claimButton", Wiring.Child(typeof(Image), typeof(Button)));
		Wiring.Set(typeof(StickerEyeCandyOpenerScreen), "countText", Wiring.Child(typeof(TextMesh)));
		Wiring.Set(typeof(StickerEyeCandyOpenerScreen), "countTextShadow", Wiring.Child(typeof(TextMesh)));
		Wiring.Set(typeof(StickerPackArt), "matSelector", c => c.GetComponent<StickerPackQualityMatSel>());
		// The packs waiting beside the one being opened, with the same looks.
		Wiring.Set(typeof(StickerEyeCandyOpenerScreen), "dummyStickerPackPrefab", () => Wiring.UiPrefab("DummyStickerPack", typeof(Animator), typeof(LoadMaterialDinamically), typeof(DummyStickerPack)));
		Wiring.Set(typeof(DummyStickerPack), "highQuality", () => PackMaterialNames("hd"));
		Wiring.Set(typeof(DummyStickerPack), "lowQuality", () => PackMaterialNames("low"));
		Wiring.Set(typeof(StickerPackArt), "stickerPrefab", () => StickerPrefab());
		// A sticker out of a pack moves, turns, grows and shows itself.
		Wiring.Set(typeof(DragueableUIStickers), "tweenPos", c => c.GetComponent<TweenUIPosition>());
		Wiring.Set(typeof(DragueableUIStickers), "tweenRot", c => c.GetComponent<TweenRot>());
		Wiring.Set(typeof(DragueableUIStickers), "tweenScale", c => c.GetComponent<TweenScale>());
		Wiring.Set(typeof(DragueableUIStickers), "image", c => c.GetComponent<Image>());
		Wiring.Set(typeof(StickerPackArt), "flareEffectPrefab", () => FlarePrefab());
		Wiring.Set(typeof(DragueableUIStickers), "stickerMaterials", () => new Material[(int)Sticker.Type.length]);
		foreach (string flare in new[] { "emptyFlareSettings", "xpFlareSettings", "gemsFlareSettings", "coinsFlareSettings" }) {
			Wiring.Set(typeof(StickerEyeCandyOpenerScreen), flare, () => Flare());
		}
		Wiring.Set(typeof(StickerPackQualityMatSel), "materialsManager", c => c.GetComponent<LoadMaterialDinamically>());
		Wiring.Set(typeof(StickerPackQualityMatSel), "highQuality", () => PackMaterialNames("hd"));
		Wiring.Set(typeof(StickerPackQualityMatSel), "lowQuality", () => PackMaterialNames("low"));
		Wiring.Set(typeof(StickerPackQualityMatSel), "lowLowQuality", () => new Material[(int)StickerPack.PackType.LENGTH]);

		// XP flies to the bar as items: one item for a little XP, three for more.
		Wiring.Set(typeof(UiXpItemsController), "xpText", Wiring.Child(typeof(Text), typeof(TweenScale)));
		Wiring.Set(typeof(UiXpItemsController), "xpItemPrefabs", () => new[] { XpItemPrefab(), XpItemPrefab() });
		Wiring.Set(typeof(UiXpItemsController), "xpWaves", () => new[] { XpWave(1, 1), XpWave(10, 3) });
		Wiring.Set(typeof(UiXpItem), "animCurve", () => AnimationCurve.Linear(0, 0, 1, 1));

		// The upgrade screen: the floyd's place, with a row per stat beside it. Each floyd's bubble
		// opens it with its upgrade button.
		Wiring.Set(typeof(UpgradeScreen), "floydPosition", c => UpgradeRows(c));
		Wiring.Set(typeof(FloydSelection), "upgradeBtn", c => {
			GameObject button = UiChild(c.gameObject, "upgradeBtn", typeof(Image), typeof(Button));
			button.GetComponent<Button>().onClick.AddPersistentListener(() => Singleton<UIWidgetMaker>.GetInstance().MakeUpgradeScreen(null, "UpgradeScreen"));
			return button;
		});
		// The Loading scene's stat upgrade prices, as the store's configuration (config.json) has
		// them: every stat_lvlup product costs 1000 coins, with a price increment factor of 1.0.
		foreach (string floyd in new[] { "Base", "Gunner", "Bomber", "Flame", "Bubbler", "Shotgun" }) {
			foreach (string stat in new[] { "Damage", "Push", "Firerate", "Midshoot", "Supershoot", "Rounds" }) {
				Value(typeof(LocalOverrideParams), "stat" + floyd + stat + "Price", 1000L);
				Value(typeof(LocalOverrideParams), "stat" + floyd + stat + "Increment", 1.0);
			}
		}

		// The free packs: a slot per pack, each showing its description bubble when tapped.
		Wiring.Set(typeof(FreePacksCounter), "packs", c => new[] { UiChild(c.gameObject, "pack0", typeof(Animator), typeof(DisplayDescriptionBubble)), UiChild(c.gameObject, "pack1", typeof(Animator), typeof(DisplayDescriptionBubble)) });
		Wiring.Set(typeof(DisplayDescriptionBubble), "descBubblePrefab", () => Wiring.UiPrefab("DescriptionBubble", typeof(Animator), typeof(DescriptionBubble)).GetComponent<DescriptionBubble>());
		Wiring.Set(typeof(DescriptionBubble), "arrowPositionPivots", c => Children(c, "arrow", Enum.GetValues(typeof(DescriptionBubble.DescBubbleArrowPosition)).Length));

		// The shop's pack tab sells the boxes (StoreParams names); a box's model opens with its own
		// animations, as do the boxes of the subscriber gift and the bundles. The box screen lists
		// the packs in the box.
		Wiring.Set(typeof(ShopScreen), "stickerPackTab", c => {
			GameObject tab = UiChild(c.gameObject, "stickerPackTab");
			BoxButton(tab, "stickerInGameTnt", StickerPack.PackType.TNT);
			BoxButton(tab, "stickerInGameJumbo", StickerPack.PackType.JUMBO);
			BoxButton(tab, "stickerInGameCollector", StickerPack.PackType.PACK_OF_PACKS);
			return tab.transform;
		});
		Wiring.Set(typeof(BuyBoosterPackButton), "modelPrefab", () => BoxPrefab());
		foreach (string box in new[] { "tntPrefab", "jumboPrefab", "collectorPackPrefab" }) {
			Wiring.Set(typeof(SubscriptionDailyGiftScreen), box, () => BoxPrefab());
			Wiring.Set(typeof(PromoBundleScreen), box, () => BoxPrefab());
		}
		foreach (string part in new[] { "vortexObject", "xplodeObject", "fxObject" }) {
			Wiring.Set(typeof(CollectorPackAnimation), part, Wiring.Child(typeof(Animator)));
		}
		Wiring.Set(typeof(StickerPackBuyDescription), "contentPrefab", () => Wiring.UiPrefab("StickerContent", typeof(StickerContent)));

		// The device's own gyroscope, no stand-in object.
		Wiring.Set(typeof(Gyroscope), "falseGyro", () => null);

		// The tutorial screen's background mask fades with its own CanvasGroup.
		Wiring.Set(typeof(TutorialScreen), "mask", Wiring.Child(typeof(Image), typeof(CanvasGroup)));

		// The album camera moves to a slot along this curve.
		Wiring.Set(typeof(AlbumCameraMover), "focusAnimCurv", () => AnimationCurve.Linear(0, 0, 1, 1));

		// The grinder's bars: a slider, a count label and the hexagons.
		foreach (string bar in new[] { "commonBar", "rareBar", "epicBar" }) {
			Wiring.Set(typeof(GinderScreenLogic), bar, Wiring.Child(typeof(Slider), typeof(Text), typeof(GrinderScreenUpdateHexagons)));
		}
	}

	static partial void Album()
	{
		GameObject services = Services();
		GameObject canvas = Canvas();
		UiChild(canvas, "TutorialScreen", typeof(CanvasGroup), typeof(Image), typeof(TutorialScreen));
		UiChild(canvas, "PlayerExp", typeof(CanvasGroup), typeof(Animator), typeof(PlayerExp));
		SetField(UiChild(canvas, "BackButton", typeof(Button), typeof(GotoSceneExecutable)).GetComponent<GotoSceneExecutable>(), "prevScene", "Main");
		UiChild(canvas, "GinderButton", typeof(Button), typeof(GinderButton));
		UiChild(canvas, "StoreButton", typeof(Toggle), typeof(Image), typeof(StoreButton));
		UiChild(canvas, "Coins", typeof(CoinBag));
		UiChild(canvas, "Gems", typeof(GemBag));
		MetaObjects(canvas, true);

		GameObject stickers = Wiring.Root("StickerManager", typeof(StickerManager));
		GameObject album = Wiring.Root("Album", typeof(SituationManager), typeof(XPManager), typeof(Album), typeof(NewStickerPaster), typeof(StickerPackOpenListener), typeof(ReviewRequester));
		// Kept across scenes (they call DontDestroyOnLoad; a second copy removes itself), so each on
		// its own object: the game may start in the album (Loading's default scene).
		GameObject tutorial = Wiring.Root("TutorialManager", typeof(Animator), typeof(TutorialManager));
		GameObject missionManager = Wiring.Root("MissionManager", typeof(MissionManager));
		GameObject time = Wiring.Root("TimeAndSensors", typeof(TimeScaleHandler), typeof(Gyroscope), typeof(Accelerometer));

		// The camera rig: the mover and the projection on the root, the camera below.
		GameObject rig = Wiring.Root("AlbumCamera", typeof(AlbumCamera), typeof(AlbumCameraMover));
		GameObject camera = new GameObject("Camera", typeof(Camera));
		camera.tag = "MainCamera";
		camera.transform.SetParent(rig.transform, false);
		GameObject cameraHandler = Wiring.Root("AlbumCameraHandler", typeof(AlbumAutoZoom), typeof(AlbumCameraHandler));

		// One slot per sticker of the collection, the floyds included.
		List<GameObject> roots = new List<GameObject> { services, canvas, stickers, album, tutorial, missionManager, time, rig, cameraHandler };
		List<Sticker> collection = new List<Sticker>(albumStickers);
		collection.AddRange(FloydStickers);
		foreach (Sticker sticker in collection) {
			GameObject slot = Wiring.Root("Slot_" + sticker.GetID(), typeof(AlbumStickerSlot));
			SetField(slot.GetComponent<AlbumStickerSlot>(), "sticker", sticker);
			roots.Add(slot);
		}
		Activate(roots.ToArray());
	}

	// The main menu's collection objects (MainScene adds them): the free packs, the missions
	// button, the tutorial's hand, and the listener that opens the packs the player gets.
	static GameObject CollectionObjects(GameObject canvas)
	{
		UiChild(canvas, "FreePacks", typeof(FreePacksCounter));
		UiChild(canvas, "MissionButton", typeof(Animator), typeof(MissionButton));
		UiChild(canvas, "MoveTutorial", typeof(CanvasGroup), typeof(MoveTutorial));
		return Wiring.Root("StickerPackOpenListener", typeof(StickerPackOpenListener));
	}

	// ---- the album's data ----

	static void MakeAlbumData()
	{
		albumStickers = new[] {
			NewSticker("dirty_common_1", Sticker.Type.COMMON), NewSticker("dirty_common_2", Sticker.Type.COMMON),
			NewSticker("dirty_rare", Sticker.Type.RARE), NewSticker("dirty_epic", Sticker.Type.EPIC),
			NewSticker("lab_common", Sticker.Type.COMMON), NewSticker("lab_rare", Sticker.Type.RARE),
			NewSticker("lab_epic", Sticker.Type.EPIC), NewSticker("lab_legendary", Sticker.Type.LEGENDARY),
		};
		NewGroup("group_dirty", 20, albumStickers[0], albumStickers[1], albumStickers[2], albumStickers[3]);
		NewGroup("group_lab", 40, albumStickers[4], albumStickers[5], albumStickers[6], albumStickers[7]);

		// The first free pack is a fixed one; the next are drawn at random.
		FixedStickerPackSO free = ScriptableObject.CreateInstance<FixedStickerPackSO>();
		free.name = "free_pack_1";
		free.type = StickerPack.PackType.FREE;
		free.stickers = new[] { albumStickers[0], albumStickers[4] };
		freeFixedPacks = new[] { free };

		missions = new ScriptableMission[] {
			NewMission<TakeStepsScriptableMission>("take_steps", MissionDifficulty.Easy, 20, 10, 200),
			NewMission<PasteStickersTypeMission>("paste_commons", MissionDifficulty.Medium, 5, 5, 100, "stickerType", Sticker.Type.COMMON),
			NewMission<WakeUpFloydsMission>("wake_up_floyds", MissionDifficulty.Medium, 2, 1, 20),
			NewMission<ReachZoneMission>("reach_zone", MissionDifficulty.Hard, 5, 2, 50),
			NewMission<ScoreRankScriptableMission>("rank_s", MissionDifficulty.Hard, 3, 1, 20, "rank", "S"),
		};
	}

	static Sticker NewSticker(string id, Sticker.Type type)
	{
		Sticker sticker = ScriptableObject.CreateInstance<Sticker>();
		sticker.name = id;
		sticker.SetID(id);
		sticker.SetName(id);
		sticker.SetStickerType(type);
		return sticker;
	}

	static void NewGroup(string id, int xp, params Sticker[] stickers)
	{
		StickerGroup group = ScriptableObject.CreateInstance<StickerGroup>();
		group.name = id;
		group.SetID(id);
		group.completedXP = xp;
		group.stickers = stickers;
		foreach (Sticker sticker in stickers) {
			sticker.group = group;
		}
	}

	// A mission whose goal starts at goal, grows by increment per collection, up to maxGoal.
	static T NewMission<T>(string id, MissionDifficulty difficulty, int goal, int increment, int maxGoal, string field = null, object value = null) where T : ScriptableMission
	{
		T mission = ScriptableObject.CreateInstance<T>();
		mission.name = id;
		mission.MissionId = id;
		mission.DescriptionId = "MISSION_" + id.ToUpperInvariant();
		mission.MissionDifficulty = difficulty;
		SetField(mission, "baseGoal", goal);
		SetField(mission, "iterationIncrement", increment);
		SetField(mission, "maxGoal", maxGoal);
		if (field != null) {
			SetField(mission, field, value);
		}
		return mission;
	}

	static void Value(Type owner, string field, object value)
	{
		Wiring.Set(owner, field, () => value);
	}

	static void Pack(string pack, int minCoins, int maxCoins, int minPlutonium, int maxPlutonium, int common, int rare, int epic, int legendary, float better)
	{
		Value(typeof(StickerManager), "minCoinsIn" + pack, minCoins);
		Value(typeof(StickerManager), "maxCoinsIn" + pack, maxCoins);
		Value(typeof(StickerManager), "minPlutoniumIn" + pack, minPlutonium);
		Value(typeof(StickerManager), "maxPlutoniumIn" + pack, maxPlutonium);
		Value(typeof(StickerManager), "commonStickersAmount" + pack, common);
		Value(typeof(StickerManager), "rareStickersAmount" + pack, rare);
		Value(typeof(StickerManager), "epicStickersAmount" + pack, epic);
		Value(typeof(StickerManager), "legendaryStickersAmount" + pack, legendary);
		Value(typeof(StickerManager), "probabilityToBeBetter" + pack, better);
	}

	// ---- prefabs and children ----

	static PacksLayout PacksLayout(Component screen)
	{
		PacksLayout layout = UiChild(screen.gameObject, "layout", typeof(PacksLayout)).GetComponent<PacksLayout>();
		layout.parents = Children(layout, "pack", 3);
		return layout;
	}

	static GameObject PackArtPrefab()
	{
		return Wiring.UiPrefab("StickerPackArt", typeof(Animator), typeof(LoadMaterialDinamically), typeof(StickerPackQualityMatSel),
			typeof(StickerPackGyroRotation), typeof(StickerPackShaderShifter), typeof(StickerPackArt));
	}

	static DragueableUIStickers StickerPrefab()
	{
		GameObject sticker = Wiring.UiPrefab("DragueableSticker", typeof(Image), typeof(TweenUIPosition), typeof(TweenRot), typeof(TweenScale), typeof(DragueableUIStickers));
		// The pack screen stops the game's time; the stickers move in real time.
		foreach (Tween tween in sticker.GetComponents<Tween>()) {
			tween.ignoreTimeScale = true;
		}
		return sticker.GetComponent<DragueableUIStickers>();
	}

	static void BoxButton(GameObject tab, string skuId, StickerPack.PackType type)
	{
		BuyBoosterPackButton button = UiChild(tab, skuId, typeof(BuyBoosterPackButton)).GetComponent<BuyBoosterPackButton>();
		SetField(button, "skuId", skuId);
		SetField(button, "packType", type);
	}

	static GameObject BoxPrefab()
	{
		return Wiring.UiPrefab("PackBox", typeof(Animator), typeof(StickerPackGyroRotation), typeof(StickerPackShaderShifter), typeof(CollectorPackAnimation));
	}

	static UiXpItem XpItemPrefab()
	{
		return Wiring.UiPrefab("UiXpItem", typeof(Image), typeof(UiXpItem)).GetComponent<UiXpItem>();
	}

	static UiXpItemsController.XpWave XpWave(int xp, int items)
	{
		UiXpItemsController.XpWave wave = new UiXpItemsController.XpWave();
		wave.requiredXp = xp;
		wave.itemsCount = items;
		return wave;
	}

	// A flare: an image that fades and grows.
	static GameObject FlarePrefab()
	{
		return Wiring.UiPrefab("Flare", typeof(Image), typeof(TweenUIGraphicAlpha), typeof(TweenScale));
	}

	static object Flare()
	{
		StickerEyeCandyOpenerScreen.FlareSettings flare = new StickerEyeCandyOpenerScreen.FlareSettings();
		flare.flarePrefab = FlarePrefab();
		flare.finalScale = Vector3.one * 3;
		flare.duration = 0.5f;
		flare.color = Color.white;
		return flare;
	}

	static string[] PackMaterialNames(string quality)
	{
		string[] names = new string[(int)StickerPack.PackType.LENGTH];
		for (int i = 0; i < names.Length; i++) {
			names[i] = "pack_" + ((StickerPack.PackType)i).ToString().ToLowerInvariant() + "_" + quality;
		}
		return names;
	}

	// The upgrade screen's place for the floyd; the rows of its stats sit beside it in the screen.
	static Transform UpgradeRows(Component screen)
	{
		foreach (AvatarStats.Stat stat in Enum.GetValues(typeof(AvatarStats.Stat))) {
			GameObject row = UiChild(screen.gameObject, stat.ToString(), typeof(Animator), typeof(UpgradeStatElement));
			SetField(row.GetComponent<UpgradeStatElement>(), "stat", stat);
		}
		return UiChild(screen.gameObject, "floydPosition").transform;
	}

	static Transform[] Children(Component owner, string name, int count)
	{
		Transform[] children = new Transform[count];
		for (int i = 0; i < count; i++) {
			children[i] = UiChild(owner.gameObject, name + i).transform;
		}
		return children;
	}
}
