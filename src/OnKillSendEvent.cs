/*
 * Sends one analytics event, built from the four inspector-set fields, each time a collider
 * carrying an Avatar component enters this object's trigger.
 */
using UnityEngine;

public class OnKillSendEvent : MonoBehaviour
{
	[SerializeField]
	private string category;

	[SerializeField]
	private string action;

	[SerializeField]
	private string label;

	[SerializeField]
	private long value;

	private void OnTriggerEnter(Collider col)
	{
		if (col.GetComponent<Avatar>() != null)
		{
			TaldeDex.Services.GetInstance().GetAnalytics()
				.SendEvent(category, action, label, value);
		}
	}
}
