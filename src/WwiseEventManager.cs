/*
 * Static helpers for posting Wwise events: music goes to one persistent object created on first
 * use, sound effects go to the given object and can be dropped when it is off screen. Every scene
 * load afterwards posts the stop-all event on the music object.
 */
using UnityEngine;

public class WwiseEventManager : MonoBehaviour 
{
    private const string STOP_ALL_EVENT = "stop_all";

    private static GameObject _musicGO = null;

    private static GameObject musicGO
    {
        get
        {
            // The music object is created on first access and is kept across scene loads.
            if (_musicGO == null)
            {
                Initialize();
            }
            return _musicGO;            
        }        
    }

    static void Initialize()
    {
        _musicGO = new GameObject("WwiseEventManager");
        _musicGO.AddComponent<WwiseEventManager>();
        DontDestroyOnLoad(_musicGO);
        // Registered once here, so the music object receives the stop-all event on each later
        // scene load.
        UnityEngine.SceneManagement.SceneManager.sceneLoaded += OnSceneLoaded;
    }

    public static void SendMusicEvent(string wwiseEvent)
    {
        AkSoundEngine.PostEvent(wwiseEvent, musicGO);
    }
   
    public static void SendSFXEvent( string wwiseEvent, GameObject go, bool checkIfInRange = true)
    {
        if (checkIfInRange)
        {
            // The range check uses the object's world position; outside the widened viewport the
            // event is not posted.
            if (IsInCameraRange(go.GetComponent<Transform>().position))
            {
                AkSoundEngine.PostEvent(wwiseEvent, go);
            }
        }
        else
        {
            AkSoundEngine.PostEvent(wwiseEvent, go);
        }
    }

    public static void StopAllSounds( GameObject go = null )
    {
        AkSoundEngine.PostEvent(STOP_ALL_EVENT, go);
    }

    private static bool IsInCameraRange( Vector3 position )
    {
        Camera cameraToUse = null;
        if ( CameraManager.GetInstance() != null )
        {
            cameraToUse = CameraManager.GetInstance().GetMainCamera();
        }
        else
        {
            cameraToUse = Camera.main;
        }
        if ( cameraToUse == null )
        {
            // With no camera to test against, the sound is treated as in range and plays.
            return true;
        }
        else
        {
            Vector3 pointInViewport = cameraToUse.WorldToViewportPoint(position);
            // Viewport bounds are widened by 0.1 on each side, e.g. x = 1.05 passes and x = 1.2
            // does not; the depth coordinate is not tested.
            if (pointInViewport.x > mins.x && pointInViewport.x < maxs.x && pointInViewport.y > mins.y && pointInViewport.y < maxs.y)
            {
                return true;
            }
            return false;
        }
    }

    /// <summary>
    /// Viewport bounds for IsInCameraRange, 10% beyond the screen on every side.
    /// </summary>
    private static Vector2 maxs = new Vector2(1.1f, 1.1f);
    private static Vector2 mins = new Vector2(-0.1f, -0.1f);

    private static void OnSceneLoaded(UnityEngine.SceneManagement.Scene scene, UnityEngine.SceneManagement.LoadSceneMode mode)
    {
        // Posts the stop-all event on the music object after every scene load.
        StopAllSounds(musicGO);
    }
}
