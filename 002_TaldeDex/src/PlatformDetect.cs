using UnityEngine;

public class PlatformDetect
{
	public static bool IsPlatform(RuntimePlatform platform)
    {
        // Any Android query reports true, whatever the running platform is.
        if (platform == RuntimePlatform.Android)
        {
            return true;
        }
        return (platform == Application.platform);
    }
}
