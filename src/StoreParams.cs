/*
 * Holds the store SKU strings as private static fields tagged with GameDesignParam and exposes
 * them by field name through GetSKU. The static constructor hands the type to
 * RemoteGameDesign.ProcessStaticParams. C# runs the field initializers before that constructor
 * body, and runs both before GetSKU's first call, so the values written here are what that call
 * starts from. Lookups go through reflection, so renaming a field changes the id that callers must
 * pass.
 */
using TaldeDex;

public class StoreParams
{
	//##############################################
	// SKUs:
	//##############################################
	[GameDesignParam("STORE", "", Help = "Sku for base Floyd.")]
	static private string wakeBaseSku = "timer.awake_base";
	/// <summary>
	/// The per-Floyd SKUs share the "timer.awake_" prefix, followed by the Floyd type.
	/// </summary>
	[GameDesignParam("STORE", "", Help = "Sku for bomber Floyd.")]
	static private string wakeBomberSku = "timer.awake_bomber";
	[GameDesignParam("STORE", "", Help = "Sku for shotgun Floyd.")]
	static private string wakeShotgunSku = "timer.awake_shotgun";
	[GameDesignParam("STORE", "", Help = "Sku for flame Floyd.")]
	static private string wakeFlameSku = "timer.awake_flame";
	[GameDesignParam("STORE", "", Help = "Sku for amoeba Floyd.")]
	static private string wakeAmoebaSku = "timer.awake_amoeba";
	[GameDesignParam("STORE", "", Help = "Sku for bubbler Floyd.")]
	static private string wakeBubblerSku = "timer.awake_bubbler";
	[GameDesignParam("STORE", "", Help = "Sku for gunner Floyd.")]
	static private string wakeGunnerSku = "timer.awake_gunner";
	[GameDesignParam("STORE", "", Help = "Sku for time planter Floyd.")]
	static private string wakeTimePlanterSku = "timer.awake_timePlanter";
	[GameDesignParam("STORE", "", Help = "Sku for portal Floyd.")]
	static private string wakePortalSku = "timer.awake_portal";
	[GameDesignParam("STORE", "", Help = "Sku for tank Floyd.")]
	static private string wakeTankSku = "timer.awake_tank";
	/// <summary>
	/// Sticker pack SKUs, all under "inventory.ingame.".
	/// </summary>
	[GameDesignParam("STORE", "", Help = "Sku for pack Special.")]
	static private string stickerPack1 = "inventory.ingame.packs1";
	[GameDesignParam("STORE", "", Help = "Sku for pack Magic.")]
	static private string stickerPack2 = "inventory.ingame.packs2";
	[GameDesignParam("STORE", "", Help = "Sku for pack Ultra.")]
	static private string stickerPack3 = "inventory.ingame.packs3";
	[GameDesignParam("STORE", "", Help = "Sku for pack TNT (shop) pack.")]
	static private string stickerInGameTnt = "inventory.ingame.tnt_pack";
	[GameDesignParam("STORE", "", Help = "Sku for pack Jumbo (shop) pack.")]
	static private string stickerInGameJumbo = "inventory.ingame.jumbo_pack";
	[GameDesignParam("STORE", "", Help = "Sku for collectors pack (shop).")]
	static private string stickerInGameCollector = "inventory.ingame.collector_pack";
	/// <summary>
	/// Plutonium packs one to five, all under "floyds.inapp.".
	/// </summary>
	[GameDesignParam("STORE", "", Help = "Sku for buying pack 1 of Plutonium.")]
	static private string gemsPack1 = "floyds.inapp.gems1";
	[GameDesignParam("STORE", "", Help = "Sku for buying pack 2 of Plutonium.")]
	static private string gemsPack2 = "floyds.inapp.gems2";
	[GameDesignParam("STORE", "", Help = "Sku for buying pack 3 of Plutonium.")]
	static private string gemsPack3 = "floyds.inapp.gems3";
	[GameDesignParam("STORE", "", Help = "Sku for buying pack 4 of Plutonium.")]
	static private string gemsPack4 = "floyds.inapp.gems4";
	[GameDesignParam("STORE", "", Help = "Sku for buying pack 5 of Plutonium.")]
	static private string gemsPack5 = "floyds.inapp.gems5";
	/// <summary>
	/// Coin pack SKUs; the number suffix matches the multiplier in each help text.
	/// </summary>
	[GameDesignParam("STORE", "", Help = "Sku for buying pack of Coins x1.")]
	static private string coinsPack1 = "ingame.coins1";
	[GameDesignParam("STORE", "", Help = "Sku for buying pack of Coins x5.")]
	static private string coinsPack5 = "ingame.coins5";
	[GameDesignParam("STORE", "", Help = "Sku for buying pack of Coins x10.")]
	static private string coinsPack10 = "ingame.coins10";
	[GameDesignParam("STORE", "", Help = "Sku for buying pack of Coins x100.")]
	static private string coinsPack100 = "ingame.coins100";
	/// <summary>
	/// Mission reward SKUs for the three difficulty levels.
	/// </summary>
	[GameDesignParam("STORE", "", Help = "Sku for easy missions rewards")]
	static private string rewardEasy = "ingame.mission_easy_reward";
	[GameDesignParam("STORE", "", Help = "Sku for medium missions rewards")]
	static private string rewardMedium = "ingame.mission_medium_reward";
	[GameDesignParam("STORE", "", Help = "Sku for hard missions rewards")]
	static private string rewardHard = "ingame.mission_hard_reward";
	/// <summary>
	/// Promo bundle SKUs under "floyds.inapp.promo_bundle_".
	/// </summary>
	[GameDesignParam("STORE", "", Help = "Sku for promo blob")]
	static private string promoBlob = "floyds.inapp.promo_bundle_blob";
	[GameDesignParam("STORE", "", Help = "Sku for promo blob")]
	static private string promoABundle = "floyds.inapp.promo_bundle_a";
	[GameDesignParam("STORE", "", Help = "Sku for promo blob")]
	static private string promoBBundle = "floyds.inapp.promo_bundle_b";
	/// <summary>
	/// SKUs for skipping a mission of each difficulty.
	/// </summary>
	[GameDesignParam("STORE", "", Help = "Sku for buying an easy mission skip.")]
	static private string skipEasyMissionSKU = "ingame.skip_mission_easy";
	[GameDesignParam("STORE", "", Help = "Sku for buying a medium mission skip.")]
	static private string skipMediumMissionSKU = "ingame.skip_mission_medium";
	[GameDesignParam("STORE", "", Help = "Sku for buying a hard mission skip.")]
	static private string skipHardMissionSKU = "ingame.skip_mission_hard";

	//##############################################
	// Class implementation:
	//##############################################
	static StoreParams()
	{
		RemoteGameDesign.ProcessStaticParams(typeof(StoreParams));
	}

	//
	//## Get methods ###############################
	//
	static public string GetSKU(string id)
	{
		// id must be the exact, case-sensitive C# field name, such as "coinsPack5", not the SKU
		// value; NonPublic | Static matches these private static fields, and a null id makes
		// GetField throw.
		var field = typeof(StoreParams).GetField(id, System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static);
		// An unknown name throws instead of returning null, so a misspelled id fails at the call.
		if (field == null)
		{
			throw new System.Exception(string.Format("Field {0} doesn't exist", id));
		}

		// Guards against a non-string static field being requested by name.
		if (field.FieldType != typeof(string))
		{
			throw new System.Exception(string.Format("Field {0} isn't a string", id));
		}

		// Reads the static value at call time, so GetSKU("coinsPack5") yields "ingame.coins5"
		// unless that field has been given another value after initialization.
		return field.GetValue(null) as string;
	}
}
