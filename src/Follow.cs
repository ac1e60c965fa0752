/*
 * Each frame moves a Time.deltaTime * speed fraction of the remaining distance toward objective's
 * position plus displacement.
 */
using UnityEngine;

public class Follow : MonoBehaviour
{
	[SerializeField]
	private GameObject objective;
	[SerializeField]
	private float speed;
	[SerializeField]
	private Vector3 displacement;

	void Update()
	{
		if (objective != null)
		{
			transform.position = Vector3.Lerp(transform.position, (objective.transform.position + displacement), Time.deltaTime * speed);
		}
	}
}
