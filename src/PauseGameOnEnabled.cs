/*
 * Sets the time scale to zero while enabled; on disable it sets it to one, not back to its earlier
 * value.
 */
using UnityEngine;

public class PauseGameOnEnabled : MonoBehaviour
{
	private void OnEnable()
	{
		TimeScaleHandler instance = Singleton<TimeScaleHandler>.GetInstance();
		if (instance != null)
		{
			instance.SetTimeScale(0f);
		}
	}

	private void OnDisable()
	{
		TimeScaleHandler instance = Singleton<TimeScaleHandler>.GetInstance();
		if (instance != null)
		{
			instance.SetTimeScale(1f);
		}
	}
}
