/*
 * Yields once per frame until the given real seconds pass, using realtimeSinceStartup so
 * Time.timeScale has no effect.
 */
using System.Collections;
using IEnumerator = System.Collections.IEnumerator;

public static class CoroutineUtil
{
	#region Public static methods
	public static IEnumerator WaitForRealSeconds(float time)
	{
		float start = UnityEngine.Time.realtimeSinceStartup;
		while (UnityEngine.Time.realtimeSinceStartup < start + time)
		{
			yield return null;
		}
	}
	#endregion
}
