/*
 * When finished, adds the configured seconds to the shared DeathTimer, doubled while the timer
 * reports double time as active.
 */
using UnityEngine;

public class AddTimeFinisher : MonoBehaviour, IFinisher
{
	private const float DOUBLE_TIME_MULTIPLIER = 2;

	[SerializeField]
	private float seconds;

	public void Finish(GameObject finisher = null)
	{
		var currentSeconds = seconds;

		if (Singleton<DeathTimer>.GetInstance().DoubleTimeActivated())
			currentSeconds *= DOUBLE_TIME_MULTIPLIER;

		Singleton<DeathTimer>.GetInstance().AddTime(currentSeconds);
	}
}
