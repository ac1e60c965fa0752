/*
 * Reads and writes user settings as booleans in the game settings service through static calls,
 * each fetching the service anew. Start copies the music and sound effect flags into Wwise states
 * as "on" or "off". The setters here only store values, so this class changes the sound states
 * only when Start runs.
 */
using TaldeDex;

using UnityEngine;

public class PersistentSettings : MonoBehaviour
{
    // WWise data
	private const string ENABLE_MUSIC_GROUP = "enable_music";
	private const string ENABLE_SFX_GROUP = "enable_sfx";
	private const string ON = "on";
	private const string OFF = "off";

    // App data
	public const string GLOBAL_MUSIC = "global_music";
	public const string GLOBAL_SFX = "global_sfx";
    private const string SELFIE_MODE = "selfieMode";

	void Start()
	{
		AkSoundEngine.SetState(ENABLE_MUSIC_GROUP, GetMusic() ? ON : OFF);
		AkSoundEngine.SetState(ENABLE_SFX_GROUP, GetSfx() ? ON : OFF);
	}

	public static void SetMusic(bool volume)
	{
		Services services = Services.GetInstance ();
		IGameSettings gameSettings= services.GetGameSettings ();
		gameSettings.SetBool (GLOBAL_MUSIC, volume);
	}
	
	public static bool GetMusic()
	{
		Services services = Services.GetInstance ();
		IGameSettings gameSettings= services.GetGameSettings ();
		// Music and sound effects default to on when never set.
		return gameSettings.GetBool (GLOBAL_MUSIC, true);
	}

    public static void SetSfx(bool set)
	{
		Services services = Services.GetInstance ();
		IGameSettings gameSettings= services.GetGameSettings ();
        gameSettings.SetBool(GLOBAL_SFX, set);
	}

	public static bool GetSfx()
	{
		Services services = Services.GetInstance ();
		IGameSettings gameSettings= services.GetGameSettings ();
		return gameSettings.GetBool (GLOBAL_SFX, true);
	}

	public static void SetCloudSave(bool cloudSave)
	{
		Services services = Services.GetInstance ();
		IGameSettings gameSettings= services.GetGameSettings ();
        // Stored under the literal key "_CLOUDSAVE", which GetCloudSave reads with a default of
        // off.
        gameSettings.SetBool ("_CLOUDSAVE", cloudSave);
	}
  
	public static bool GetCloudSave()
	{
		Services services = Services.GetInstance ();
		IGameSettings gameSettings= services.GetGameSettings ();
        bool isCloudSaveEnabled =  gameSettings.GetBool("_CLOUDSAVE", false);
		return isCloudSaveEnabled;
	}

    public static void SetSelfieMode(bool selfieModeEnabled)
    {
		Services services = Services.GetInstance ();
		IGameSettings gameSettings= services.GetGameSettings ();
        gameSettings.SetBool(SELFIE_MODE, selfieModeEnabled);
    }

    public static bool GetSelfieMode()
    {
		Services services = Services.GetInstance ();
		IGameSettings gameSettings= services.GetGameSettings ();
        // Selfie mode defaults to off when never set.
        bool selfieModeEnabled = gameSettings.GetBool(SELFIE_MODE, false);
        return selfieModeEnabled;
    }
}
