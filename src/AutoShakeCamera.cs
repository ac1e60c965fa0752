/*
 * Shakes the camera through CameraManager, either on each pool start or on demand through Shake.
 * explotionShake picks the explosion shake over the normal one, and realtime is passed through.
 */
using UnityEngine;

public class AutoShakeCamera : MonoBehaviour, IPoolable
{
    [SerializeField]
    bool shakeOnStart = true;
    [SerializeField]
    bool explotionShake = true;
    [SerializeField]
    bool realtime = false;

    [HideInInspector]
    public bool avoidShake = false;

    CameraManager cameraManager;

    private void Start()
    {
        cameraManager = Singleton<CameraManager>.GetInstance();
    }

    public void PoolStart(bool firstTime)
    {
        if (shakeOnStart)
        {
            Shake();
        }
    }

    public void PoolAwake(bool firstTime)
    {
    }

    public void PoolOnDestroy(bool realDestroy)
    {
    }

    public void Shake()
    {
        // avoidShake is hidden from the inspector, so only code sets it; while it's true, both
        // automatic and direct shakes are skipped.
        if (avoidShake)
        {
            return;
        }

        if (explotionShake)
        {
            cameraManager.ExplotionShakeCamera(realtime);
        }
        else
        {
            cameraManager.ShakeCamera(realtime);
        }
    }
}
