/*
 * Invokes the serialized UnityEvent at the given index, ignoring negative, out-of-range or null
 * entries.
 */
using UnityEngine;
using UnityEngine.Events;


public class AnimatorEventsRedirector : MonoBehaviour
{
	[SerializeField]
	private UnityEvent[] events;

	public void Call(int index)
	{
		if (index >= 0 && events != null && events.Length > index && events[index] != null)
		{
			events[index].Invoke();
		}
	}
}
