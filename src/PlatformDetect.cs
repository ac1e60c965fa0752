using UnityEngine;

public class PlatformDetect
{
	public static bool IsPlatform(RuntimePlatform platform)
    {
        // An Android query reports true only when running on Android.
        if (platform == RuntimePlatform.Android && Application.platform == RuntimePlatform.Android)
        {
            return true;
        }
        return (platform == Application.platform);
    }
}
