/*
 * Tracks the player's total XP in a Memento kept in persistent storage and turns it into levels.
 * Awake builds per-level XP needs from the design parameters and their running sums; past the
 * table each step grows by XP_LINEAR_INCREMENT. GainXp adds XP and runs ProcessLevelup once per
 * level crossed, which counts a pending level-up and may queue a Floyd pack; ConsumeLevelup later
 * takes one pending level-up and its pack. Awake must run before any XP query, since they read the
 * memento and the tables.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using TaldeDex;

public class XPManager : Singleton<XPManager> {

    private XPManager.Memento memento;
    public static String SAVE_KEY = "XPMANAGER";
    private const int SAVE_VERSION = 1;     
    
    //constants
    private const String UI_EXP_FULL = "ui_exp_full";
    private const String UI_LEVEL_UP = "ui_level_up";
    
    // XP per sticker pasted
    [GameDesignParam("XP", "", Help = "XP points for pasting a common sticker.")]
    public int COMMON_POINTS = 1;

    [GameDesignParam("XP", "", Help = "XP points for pasting a rare sticker.")]
    public int RARE_POINTS = 2;

    [GameDesignParam("XP", "", Help = "XP points for pasting a epic sticker.")]
    public int EPIC_POINTS = 4;

    [GameDesignParam("XP", "", Help = "XP points for pasting a legendary sticker.")]
    public int LEGENDARY_POINTS = 8;

    [GameDesignParam("XP", "", Help = "XP points for pasting a floyds sticker.")]
    public int FLOYD_POINTS = 0;

    // XP per pack
    [GameDesignParam("XP", "", Help = "XP points for opening a regular pack.")]
    public int REGULAR_PACK = 2;

    [GameDesignParam("XP", "", Help = "XP points for opening a magic pack.")]
    public int MAGIC_PACK = 2;

    [GameDesignParam("XP", "", Help = "XP points for opening a special pack.")]
    public int SPECIAL_PACK = 2;

    [GameDesignParam("XP", "", Help = "XP points for opening a ultra pack.")]
    public int ULTRA_PACK = 10;

    [GameDesignParam("XP", "", Help = "XP points for opening a free pack.")]
    public int FREE_PACK = 0;

    [GameDesignParam("XP", "", Help = "XP points for opening a friend pack.")]
    public int FRIEND_PACK = 0;

    [GameDesignParam("XP", "", Help = "XP points for opening a floyd pack.")]
    public int FLOYD_PACK = 0;
    
    //XP needed per level
    [GameDesignParam("XP", "", Help = "XP needed to reach level 2.")]
    public int XP_NEEDED_LEVEL2 = 7;

    [GameDesignParam("XP", "", Help = "XP needed to reach level 3.")]
    public int XP_NEEDED_LEVEL3 = 50;

    [GameDesignParam("XP", "", Help = "XP needed to reach level 4.")]
    public int XP_NEEDED_LEVEL4 = 300;

    [GameDesignParam("XP", "", Help = "XP needed to reach level 5.")]
    public int XP_NEEDED_LEVEL5 = 300;

    [GameDesignParam("XP", "", Help = "XP needed to reach level 6.")]
    public int XP_NEEDED_LEVEL6 = 300;


    [GameDesignParam("XP", "", Help = "XP needed to reach level 7.")]
    public int XP_NEEDED_LEVEL7 = 300;

    [GameDesignParam("XP", "", Help = "XP needed to reach level 8.")]
    public int XP_NEEDED_LEVEL8 = 300;

    [GameDesignParam("XP", "", Help = "XP needed to reach level 9.")]
    public int XP_NEEDED_LEVEL9 = 300;

    [GameDesignParam("XP", "", Help = "XP needed to reach level 10.")]
    public int XP_NEEDED_LEVEL10 = 300;

    [GameDesignParam("XP", "", Help = "XP needed to reach level 11.")]
    public int XP_NEEDED_LEVEL11 = 300;

    [GameDesignParam("XP", "", Help = "XP needed to reach level 12.")]
    public int XP_NEEDED_LEVEL12 = 300;

    [GameDesignParam("XP", "", Help = "Linear increment of XP needed from level 12 and beyond (using the formula new_level = level + level*increment).")]
    public float XP_LINEAR_INCREMENT = 0.11f;

    private const int XP_LEVELS = 11;

    //aggregate XPs
    private int[] xp_levels = new int[XP_LEVELS];
    /// <summary>
    /// Per-level XP needs, entry i being the step from level i + 1 to level i + 2.
    /// </summary>
    private int[] raw_xp_levels = new int[XP_LEVELS];

    /// <summary>
    /// Level-ups not yet taken by ConsumeLevelup; it can exceed the queued packs, since only some
    /// levels queue one.
    /// </summary>
    private int lvlUps = 0;
    private Queue<StickerPack> lvlUpPacks = new Queue<StickerPack> ();

    [GameDesignParam("FLOYDS", "", Help = "In which levels the floyds will be unlocked.")]
    private string UNLOCK_FLOYD_LEVELS = "2,3,4,5,6,7,8";
    /// <summary>
    /// A stored memento with another save version is not loaded; a fresh one is registered over the
    /// key instead.
    /// </summary>
    void InitializeMementoFromStorage() {
        IPersistentStorage store = Services.GetInstance().GetPersistentStorage();

        //If we don't have the key set yet, initialize memento
        if (store.HasKey(SAVE_KEY) && store.GetKeyVersion(SAVE_KEY) == SAVE_VERSION) {
            memento = store.Load<Memento>(SAVE_KEY, false);
        } else {
            memento = new Memento();
            store.Register<Memento>(SAVE_KEY, memento, SAVE_VERSION, false);
        }
    }

	protected override void Awake() {
		base.Awake();

        InitializeMementoFromStorage();

		//populate our raw data
		raw_xp_levels [0] = XP_NEEDED_LEVEL2;
		raw_xp_levels [1] = XP_NEEDED_LEVEL3;
		raw_xp_levels [2] = XP_NEEDED_LEVEL4;
		raw_xp_levels [3] = XP_NEEDED_LEVEL5;
		raw_xp_levels [4] = XP_NEEDED_LEVEL6;
		raw_xp_levels [5] = XP_NEEDED_LEVEL7;
		raw_xp_levels [6] = XP_NEEDED_LEVEL8;
		raw_xp_levels [7] = XP_NEEDED_LEVEL9;
		raw_xp_levels [8] = XP_NEEDED_LEVEL10;
		raw_xp_levels [9] = XP_NEEDED_LEVEL11;
		raw_xp_levels [10] = XP_NEEDED_LEVEL12;

		//prepare our aggregate data
		xp_levels [0] = XP_NEEDED_LEVEL2;
		xp_levels [1] = XP_NEEDED_LEVEL3;
		xp_levels [2] = XP_NEEDED_LEVEL4;
		xp_levels [3] = XP_NEEDED_LEVEL5;
		xp_levels [4] = XP_NEEDED_LEVEL6;
		xp_levels [5] = XP_NEEDED_LEVEL7;
		xp_levels [6] = XP_NEEDED_LEVEL8;
		xp_levels [7] = XP_NEEDED_LEVEL9;
		xp_levels [8] = XP_NEEDED_LEVEL10;
		xp_levels [9] = XP_NEEDED_LEVEL11;
		xp_levels [10] = XP_NEEDED_LEVEL12;

		// Turns xp_levels into running totals, with defaults 7, 57, 357, 657 and so on up to 2757;
		// entry i is the total XP to reach level i + 2.
		for (int i = 0; i < xp_levels.Length; i++) {
			if (i > 0) {
				xp_levels [i] += xp_levels [i - 1];
			}
		}
	}

	public void GainXp(int exp) {
		int prevLevel = GetLevel();
        memento.xp += exp;
        EventDispatcher.PlayerGainedXp(exp);
		int currLvl = GetLevel ();
		if (prevLevel != currLvl) {
			// Handles every level crossed once: going from 1 to 4 processes levels 2, 3 and 4. A
			// negative gain lowers the level and processes nothing.
			for (int i = prevLevel; i < currLvl; i++) {
				ProcessLevelup (i + 1);
			}
		}
		
	}

	private void ProcessLevelup(int currLvl) {

		bool needInjectFloydPack = FloydToUnlock(currLvl);

		lvlUps++;
		
		WwiseEventManager.SendMusicEvent("ui_exp_full");
		
		if (needInjectFloydPack) {
			StickerPack pack = StickerManager.GetInstance().GetStickerPack(StickerPack.PackType.FLOYD, "levelup", 0);
            // A pack without a first Floyd sticker is dropped, so the level-up is still counted
            // but no pack is queued.
            if (pack == null || pack.floydStickers == null || pack.floydStickers.Length == 0 || pack.floydStickers[0] == null) {
                pack = null;
            }
			if (pack != null) {
				StickerManager.GetInstance().GetStickerPackGoodies(pack, true);
				lvlUpPacks.Enqueue(pack);
			}
		}
	}

	/// <summary>
	/// Above the table the level is found by repeated growth. With the defaults, 3060 XP gives 13
	/// and 3396 gives 14. Within the table the result is capped at 12.
	/// </summary>
	public int GetLevel()
	{
		//this takes linear increment into account, using memento.xp as limit
		int linearLevel = (int)(xp_levels [xp_levels.Length - 1] + xp_levels [xp_levels.Length - 1] * XP_LINEAR_INCREMENT);
		// With the defaults the threshold is (int)(2757 + 2757 × 0.11) = 3060.
		if (memento.xp >= linearLevel) {
			int lvl = XP_LEVELS + 1;
			int currXp = linearLevel;
			while (memento.xp >= currXp) {
				currXp = (int)(currXp + currXp * XP_LINEAR_INCREMENT);
				lvl++;
			}
			return lvl;
		}

		// Searches from the top for the highest reached total: 400 XP meets 357 but not 657,
		// giving level 4. Below 7 XP the loop finds nothing and level 1 is returned.
		for (var i = xp_levels.Length - 1; i >= 0; i--) {
			if (memento.xp >= xp_levels [i]) {
				int result = i + 2;
				return (result <= xp_levels.Length + 1 ? result : xp_levels.Length + 1);
			}
		}

		return 1;
	}

    public int GetLevelXPNeeded()
    {
		return GetLevelXPNeeded(GetLevel ());
    }

	/// <summary>
	/// Returns the step from level lvl to lvl + 1: lvl 1 gives 7 and lvl 11 gives 300. From lvl 12
	/// the last step grows by XP_LINEAR_INCREMENT per level: 333 at 12, 369 at 13.
	/// </summary>
	public int GetLevelXPNeeded(int lvl) {
		if (lvl - 1 >= raw_xp_levels.Length) {
			int xp = (int)(raw_xp_levels[raw_xp_levels.Length -1] + raw_xp_levels[raw_xp_levels.Length -1] * XP_LINEAR_INCREMENT);
			for (int i = raw_xp_levels.Length; i < lvl - 1; i++) {
				xp = (int)(xp + xp * XP_LINEAR_INCREMENT);
			}
			return xp;
		}
		return raw_xp_levels[lvl-1];
	}

	/// <summary>
	/// Returns the total XP to reach level + 2: 0 gives 7 and 10 gives 2757. From 11 it follows the
	/// growth used by GetLevel: 3060 at 11, 3396 at 12.
	/// </summary>
	public int GetXPFromLevel(int level) {

		if (level < xp_levels.Length) {
			return xp_levels [level];
		}

		int xp = (int)(xp_levels[xp_levels.Length -1] + xp_levels[xp_levels.Length - 1] * XP_LINEAR_INCREMENT);
		for (int i = xp_levels.Length; i < level; i++) {
			xp = (int)(xp + xp * XP_LINEAR_INCREMENT);
		}
		return xp;
	}

	public int GetLevelXP()
	{
		// Gives XP earned since reaching the current level: 400 XP at level 4 minus
		// GetXPFromLevel(2) = 357 leaves 43.
		if (GetLevel() <= 1) {
			return memento.xp;
		}
		return memento.xp - GetXPFromLevel (GetLevel () - 2);
	}

	public bool FloydToUnlock(int level) {

		// Only the whole string is trimmed; int.TryParse still accepts spaces around each entry,
		// and entries that fail to parse are skipped. The defaults unlock at levels 2 to 8.
		string[] levels = UNLOCK_FLOYD_LEVELS.Trim().Split(',');

		for (int i = 0; i < levels.Length; i++) {
            int l = -1;
			if (int.TryParse(levels[i], out l) && l == level) {
				return true;
			}
		}

		return false;
	}

	public bool HaveLevelup() {
		return lvlUps > 0;
	}

	public StickerPack ConsumeLevelup() {
		// Taking a level-up without a queued pack returns null yet still lowers the count, resets
		// Floyd timers and plays the level-up sound.
		StickerPack pack = lvlUpPacks.Count > 0 ? lvlUpPacks.Dequeue() : null;
		if (lvlUps > 0) lvlUps--;

		ResetAllFloydTimers();

		WwiseEventManager.SendMusicEvent(UI_LEVEL_UP);

		if (pack != null) {
			// Reports the earned pack to analytics, with its total sticker amount as the value.
			string origin = string.Format("EarnedPack:{0}", pack.origin);
			string gameData = string.Format("Pack:{0}", pack.packType.ToString());
			long value = pack.GetTotalStickerAmount();
			IAnalytics gameAnalytics = Services.GetInstance().GetAnalytics();
			gameAnalytics.SendEvent("Packs", origin, gameData, value);
		}

		return pack;
	}

	private void ResetAllFloydTimers() {
		IStore store = Services.GetInstance().GetStore();
		FloydSticker[] floyds = StickerManager.GetInstance().GetAllFloydStickers();
		if (floyds == null) {
			return;
		}

		for (int i = 0; i < floyds.Length; i++) {
			// Floyds that are null, lack a timer id or whose timer is inactive are left untouched.
			if (floyds[i] == null || string.IsNullOrEmpty(floyds[i].GetTimerId())) {
				continue;
			}

			IGameTimer t = store.GetTimer(floyds[i].GetTimerId());
			if (!t.IsActive()) {
				continue;
			}
			store.ResetGameTimer(t);
		}
	}
	
	[System.Serializable]
	public class Memento {
		/// <summary>
		/// Only XP is persisted; levels are recomputed from it and pending level-ups live only in
		/// memory.
		/// </summary>
		public ProtectedInt xp = new ProtectedInt();
	}
}
