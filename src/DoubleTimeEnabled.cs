/*
 * On each enable, keeps the object active only when its serialized flag matches whether DeathTimer
 * reports double time, otherwise deactivates it.
 */
using Boolean = System.Boolean;
using MonoBehaviour = UnityEngine.MonoBehaviour;
using UnityEngine;

public class DoubleTimeEnabled : MonoBehaviour
{
	[SerializeField] private Boolean activatedWithDoubleTime;

	private void OnEnable()
	{
		var timeIsDoubled = Singleton<DeathTimer>.GetInstance().DoubleTimeActivated();
		gameObject.SetActive(activatedWithDoubleTime == timeIsDoubled);
	}
}
